using System;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using NordeBex.Mobile.Core.Mediators;
using NordeBex.Mobile.Core.Models;
using Plugin.Settings;
using Prism.Events;
using Xamarin.Forms;
using Xunit;

namespace NordeBex.Tests
{
    /// <summary>
    /// One test for each job the app does, acting as the user does on the phone stand-in.
    /// </summary>
    public class JobTests : AppTest
    {
        [Fact]
        public void Start_OnAndroid_ShowsTheFiveTabsSignedOut_AfterTheMapFixClosesItsLoadingPage()
        {
            Start("Android");

            // Shown renders the screen each time it is read, so the text is kept once and all four
            // checks look at the same snapshot; signed out, the welcome carries no name and
            // Refresh is disabled.
            var shown = Shown;
            Assert.Contains("tabs: [DASHBOARD]  LOCATIONS  OUTAGES  MY BILL  MORE", shown);
            Assert.Contains("Welcome!", shown);
            Assert.Contains("[LOG IN]", shown);
            Assert.Contains("toolbar: (Refresh, disabled)", shown);
        }

        [Fact]
        public void LogIn_ValidatesBothFields_ThenWelcomesTheCustomerAndRegistersTheStoredPushHandle()
        {
            Start();
            // The handle is registered before anyone logs in, so the app has to keep it and send
            // it once the login succeeds, which the final log check confirms.
            Device.Run(() => App.RegisterPushNotifications("handle-at-login"));
            Tap("LOG IN");
            // Eleven digits with a valid SSN part leave the button disabled, so the account
            // number's length alone blocks the login here.
            Type("Account Number", "10020030040");
            Type("Last 4 of SSN", DanaSsn);
            Assert.Contains("[LOG IN] (disabled)", Shown);
            // The dashed form of a twelve-digit number is accepted, as the successful tap after
            // the SSN is corrected shows; here only the three-digit SSN keeps the button disabled.
            Type("Account Number", "100200-300400");
            Type("Last 4 of SSN", "123");
            Assert.Contains("[LOG IN] (disabled)", Shown);
            Type("Last 4 of SSN", DanaSsn);
            Tap("LOG IN");

            var shown = Shown;
            Assert.Contains("tabs: [DASHBOARD]", shown);
            Assert.Contains("Welcome, Dana Whitfield!", shown);
            // Logged polls the server output for up to three seconds, because the registration
            // call may reach the server after the tap has returned.
            Assert.True(Server.Logged("platform 2 handle handle-at-login"));
        }

        [Fact]
        public void LogIn_WithWrongCredentials_OrWithTheServerDown_SaysWhichAndStaysOpen()
        {
            Start();
            LogIn(Dana, "9999");
            Assert.Contains("ALERT: Login | Cannot find account matching credentials entered, please try again. | (OK)", Shown);
            Tap("OK");

            // With the server stopped, the same login fails to connect, and the app reports that
            // with a different alert than for rejected credentials.
            Server.Stop();
            try
            {
                Tap("LOG IN");
                Assert.Contains("ALERT: Login Error | There was a problem trying to log you in, please try again later.", Shown);
            }
            finally
            {
                Server.Start();
            }
            // Dismissing the error leaves the login page open instead of navigating away.
            Tap("OK");
            Assert.Contains("== LOG IN", Shown);
        }

        [Fact]
        public void Dashboard_ShowsACardPerLocation_WhoseBillOrOutagePartSelectsItAndSwitchesTab()
        {
            Start();
            LogIn();
            var shown = Shown;
            // Each card shows the address, the account number split into two six-digit groups, the
            // balance, the due date and an outage line. The third location shows Outage Center
            // instead of a status line; it is the account with no electric service in the later
            // tests.
            Assert.Contains("12 Elm Street\n  100200-300400\n  $84.27\n  Due Jan. 15, 2027\n  No Electric Outages Reported", shown);
            Assert.Contains("450 Mill Road\n  100200-300411\n  $0.00\n  Due Jan. 20, 2027\n  Electric Outage Reported", shown);
            Assert.Contains("9 Water Tower Lane\n  100200-300422\n  $31.10\n  Due Jan. 22, 2027\n  Outage Center", shown);
            Tap("Refresh");
            // Refreshing the dashboard must not bring up the error banner, whose text starts with
            // Oops.
            Assert.DoesNotContain("Oops", Shown);

            // Tapping the bill part of the second card selects that location and switches to MY
            // BILL, whose header then names that account.
            Tap("$0.00");
            shown = Shown;
            Assert.Contains("tabs: DASHBOARD  LOCATIONS  OUTAGES  [MY BILL]  MORE", shown);
            Assert.Contains("Dana Whitfield\n  450 Mill Road\n  100200-300411", shown);

            Tap("DASHBOARD");
            // The outage part of the first card selects that location and switches to OUTAGES.
            Tap("No Electric Outages Reported");
            shown = Shown;
            Assert.Contains("[OUTAGES]", shown);
            Assert.Contains("12 Elm Street", shown);
            Assert.Contains("You are good!", shown);
        }

        [Theory]
        [InlineData("Android", "geo:0,0?q=100+Main+Street%2C+Springfield%2C+ST+00001")]
        [InlineData("iOS", "https://maps.apple.com/?q=100+Main+Street%2C+Springfield%2C+ST+00001")]
        public void PaymentLocations_ShowMapPinsTodaysHours_AllHoursAndDirections(string platform, string directions)
        {
            // Payment locations work signed out, so this test never logs in.
            Start(platform);
            Tap("LOCATIONS");

            var shown = Shown;
            // Today's hours depend on the real clock, so the expected text is chosen by weekday:
            // weekends show Closed for both walk-in and drive-thru.
            var weekend = DateTime.Now.DayOfWeek == DayOfWeek.Saturday || DateTime.Now.DayOfWeek == DayOfWeek.Sunday;
            Assert.Contains("map: 35.609293, -88.835512 span 0.2 x 0.2; pins: Customer Center Downtown (100 Main Street) at 35.608732, -88.810557; " +
                "Customer Center North (200 Oak Avenue) at 35.66985, -88.860485", shown);
            // The card ends with today's three-letter day name in upper case, for example MON: on
            // a Monday.
            Assert.Contains($"1\n  Customer Center Downtown\n  100 Main Street\n  View All Hours\n  {DateTime.Now.ToString("ddd").ToUpper()}:", shown);
            Assert.Contains(weekend ? "Closed\n  Closed\n  [DIRECTIONS]" : "8am - 5pm\n  7:30am - 6pm\n  [DIRECTIONS]", shown);
            // Searching from the second location's name checks its own hours, whose weekday
            // walk-in closing time differs from the first location's.
            Assert.Contains(weekend ? "Closed\n  Closed\n  [DIRECTIONS]" : "8am - 6pm\n  7:30am - 6pm\n  [DIRECTIONS]", shown.Substring(shown.IndexOf("Customer Center North\n")));

            Tap("View All Hours");
            // The alert body is joined with Environment.NewLine, so the text is normalised to \n
            // before it is compared.
            Assert.Contains("ALERT: Mon-Fri: \nWalkIn 8am - 5pm\nDrive-Thru 7:30am - 6pm\nSat: \nWalkIn Closed", Shown.Replace(Environment.NewLine, "\n"));
            Tap("OK");
            Tap("DIRECTIONS");
            // Directions open a single URI: a geo query on Android and a maps query URL on iOS,
            // with the address form-encoded (spaces as +, the comma as %2C).
            Assert.Equal(directions, Device.OpenedUris.Single().OriginalString);
        }

        [Fact]
        public void Outages_SignedOut_ThenReportingAnOutageAfterConfirming_ThenCheckingForUpdates()
        {
            Start();
            Tap("OUTAGES");
            Assert.Contains("You're not logged in.\n  Login to report an electric outage and see outage status\n  [LOG IN]", Shown);
            // After logging in from the outages tab, the page shows the second account's location
            // with no outage and offers a report.
            LogIn(Sam, SamSsn);
            Assert.Contains("3 Harbor View\n  You are good!\n  No electric outages reported\n  [REPORT AN OUTAGE]", Shown);

            Tap("REPORT AN OUTAGE");
            // Reporting asks for confirmation first; only OK sends the report, which the server
            // logs with the account number.
            Assert.Contains("ALERT: Report an Outage | Are you sure you want to report an electric outage for 3 Harbor View? | (OK)  (Cancel)", Shown);
            Tap("OK");
            Assert.True(Server.Logged("outage reported: 500600700800"));
            Assert.Contains("We're on it!\n  An electric outage has been reported\n  [CHECK FOR UPDATES]", Shown);
            Tap("CHECK FOR UPDATES");
            // Checking right after a report still shows the outage as reported, because a location
            // reads HasOutage for one minute after a submission (see RuleTests).
            Assert.Contains("We're on it!", Shown);
        }

        [Fact]
        public void Outages_ForALocationWithoutElectricService_SayNoServiceAndOfferNoAction()
        {
            Start();
            LogIn();
            // Tapping the third card's balance selects the location with no electric service
            // before switching to OUTAGES.
            Tap("$31.10");
            Tap("OUTAGES");

            var shown = Shown;
            Assert.Contains("9 Water Tower Lane\n  No electric service.", shown);
            // No action is offered for this location, not even a placeholder button.
            Assert.DoesNotContain("NOT AVAILABLE", shown);
        }

        [Fact]
        public void MyBill_ShowsTheBalance_AndOpensPaymentStatementsSupportAndAnErrorBanner()
        {
            Start();
            LogIn();
            Tap("MY BILL");
            // On the bill page the due date has no period after the month, unlike the dashboard
            // cards (Jan. 15).
            Assert.Contains("12 Elm Street\n  $84.27\n  Total due Jan 15, 2027*\n  [MAKE A PAYMENT**]\n  [VIEW STATEMENT]\n  Dana Whitfield", Shown);
            Tap("Refresh");

            Tap("MAKE A PAYMENT**");
            var shown = Shown;
            Assert.Contains("== One Time Payment", shown);
            Assert.Contains("<form method=\"post\" action=\"https://payments.example/Utility/OneTimeValidate.aspx\">", shown);
            // Each fragment checks one hidden form field together with its value.
            foreach (var value in new[] { "accountNumber\" value=\"100200300400", "last4Ssn\" value=\"1234", "mobileFlag\" value=\"Y", "evratoId\" value=\"EV-77310" })
            {
                Assert.Contains(value, shown);
            }
            Back();
            Tap("VIEW STATEMENT");
            Assert.Contains("== Current Bill", Shown);
            // The two statement pages show different server paths for the same account, current
            // and history.
            Assert.Contains("/statements/100200300400/current", Shown);
            Back();
            Tap("VIEW PAST STATEMENTS");
            Assert.Contains("== Bill History", Shown);
            Assert.Contains("/statements/100200300400/history", Shown);
            Back();

            // The dial appears only on standard output, so the console is captured around the tap
            // and restored in finally so that later output still goes to the test run.
            var output = new StringWriter();
            var console = Console.Out;
            Console.SetOut(output);
            try
            {
                Tap("Have a Question?");
            }
            finally
            {
                Console.SetOut(console);
            }
            Assert.Contains("Dialing 5550100000 (NordeBex)", output.ToString());

            // With the server down, the statement request fails and the bill page shows the error
            // banner.
            Server.Stop();
            try
            {
                Tap("VIEW STATEMENT");
                Assert.Contains("Oops, Something went wrong! Check back soon.", Shown);
            }
            finally
            {
                Server.Start();
            }
        }

        [Fact]
        public void ChangeAccount_FromTheAddressBar_MovesBillAndOutagesToThePickedLocation()
        {
            Start();
            LogIn();
            Tap("MY BILL");
            // Tapping the address bar opens the account list, where CURRENT marks the selected
            // location.
            Tap("12 Elm Street");
            var shown = Shown;
            Assert.Contains("== MY ACCOUNTS", shown);
            Assert.Contains("  - 12 Elm Street 100200300400 CURRENT\n  - 450 Mill Road 100200300411\n  - 9 Water Tower Lane 100200300422\n", shown);

            // Picking another location returns to MY BILL for it, and OUTAGES follows the same
            // selection; that location has an outage reported, as the dashboard showed.
            Tap("450 Mill Road");
            shown = Shown;
            Assert.Contains("[MY BILL]", shown);
            Assert.Contains("450 Mill Road\n  $0.00\n  Total due Jan 20, 2027*", shown);
            Tap("OUTAGES");
            Assert.Contains("450 Mill Road\n  We're on it!", Shown);
        }

        [Fact]
        public void More_AndTheSocialBar_OpenOutageCenterSocialAndLegalPages_AndLogOutAfterConfirming()
        {
            Start();
            Tap("Outage Center - Safety Tips, Tools and More");
            Assert.Contains("web: https://www.utility-provider.example/outages/", Shown);
            Back();
            // Social icons are matched by their image file names. This one is tapped while signed
            // out and the other after login, and both opened URIs are then checked together, in
            // order.
            Tap("IconFacebookGray.png");
            LogIn();
            Tap("MORE");
            Tap("Access the Outage Center for electric outages, utility safety tips and more");
            Assert.Contains("== Outage Center", Shown);
            Assert.Contains("web: https://www.utility.example/outage-center/", Shown);
            Back();
            Tap("IconTwitterBlue.png");
            Assert.Equal(new[] { "https://www.facebook.com/nordebex", "https://twitter.com/examplepowerco" }, Device.OpenedUris.Select(x => x.OriginalString));
            Tap("Terms and Conditions");
            Assert.Contains("<h1>Terms and Conditions</h1>", Shown);
            Back();
            Tap("Privacy Policy");
            Assert.Contains("<h1>Privacy Policy</h1>", Shown);
            Back();

            // Cancel keeps the session, so Log Out stays enabled; OK signs out and disables it.
            Tap("Log Out");
            Tap("Cancel");
            Assert.Contains("toolbar: (Log Out)", Shown);
            Tap("Log Out");
            Tap("OK");
            Assert.Contains("toolbar: (Log Out, disabled)", Shown);
            Tap("MY BILL");
            // Signed out, MY BILL shows a zero balance and a login button.
            Assert.Contains("$0.00\n  [LOG IN]", Shown);
        }

        [Fact]
        public void WebPage_ShowsTitleAndAddress_AndReloadLoadsTheAddressAgain()
        {
            Start();
            Tap("MORE");
            Tap("Access the Outage Center for electric outages, utility safety tips and more");
            // The WebView is read through Device.Run, and the handler counts only changes to its
            // Source.
            var web = Device.Run(() => (WebView)((ContentPage)Screen.TopPage).Content);
            int loads = 0;
            web.PropertyChanged += (sender, e) => loads += e.PropertyName == nameof(WebView.Source) ? 1 : 0;

            Tap("Reload");
            // One Reload produces two Source changes, so Reload assigns the source twice.
            Assert.Equal(2, loads);
            Assert.Contains("== Outage Center\ntabs: DASHBOARD  LOCATIONS  OUTAGES  MY BILL  [MORE]\ntoolbar: (Reload)\n  web: https://www.utility.example/outage-center/", Shown);
        }

        [Fact]
        public void Start_WithAStoredSession_LoadsTheUserThroughLoadingPage()
        {
            Start();
            LogIn();
            // Restart clears the static session but keeps the local store, so the app has to load
            // the user from the stored session.
            Restart();

            var shown = Shown;
            Assert.Contains("tabs: [DASHBOARD]", shown);
            Assert.Contains("Welcome, Dana Whitfield!", shown);
        }

        [Fact]
        public void Start_WhenTheStoredSessionCannotBeLoaded_OffersTryAgainThenLogOut()
        {
            Start();
            LogIn();
            // With the server down, the restarted app cannot load the stored user and offers an
            // action sheet; Try Again fails again and shows the same sheet.
            Server.Stop();
            try
            {
                Restart();
                var sheet = "ACTION SHEET: Unable to retrieve your information, what would you like to do? | (Try Again)  (Log Out)  (Close)";
                Assert.Contains(sheet, Shown);
                Tap("Try Again");
                Assert.Contains(sheet, Shown);
                Tap("Log Out");
            }
            finally
            {
                Server.Start();
            }
            Assert.Contains("tabs: [DASHBOARD]", Shown);
            Assert.Contains("Welcome!", Shown);
            // A fresh mediator reads the device state, which shows that Log Out cleared the stored
            // session and not just the screen.
            Assert.False(new AccountMediator(new EventAggregator()).IsDeviceLoggedIn());
        }

        [Fact]
        public void PushRegistration_SendsTheHandle_AndAfterGoneRegistersUnderANewId()
        {
            Start();
            LogIn();
            // Plants a registration id that the server never issued. Registering then has to
            // create a new one and store it in place of the planted id.
            CrossSettings.Current.AddOrUpdateValue("NotificationHubRegistrationId", "forgotten-by-the-server");
            Device.Run(() => App.RegisterPushNotifications("handle-push"));

            Assert.True(Server.Logged("platform 2 handle handle-push"));
            var id = CrossSettings.Current.GetValueOrDefault<string>("NotificationHubRegistrationId");
            Assert.NotEqual("forgotten-by-the-server", id);
            Assert.True(Server.Logged($"registration {id}: platform 2 handle handle-push"));
        }

        [Fact]
        public void SessionExpiry_A401SignsTheDeviceOut_AndEveryPageShowsSignedOut()
        {
            Start();
            LogIn();
            // Restarting the server discards its tokens. The next authorised call gets a 401,
            // which signs the device out, and every tab then shows the signed-out state.
            Server.Stop();
            Server.Start();
            Tap("MY BILL");
            Tap("VIEW STATEMENT");

            Assert.Contains("$0.00\n  [LOG IN]", Shown);
            Tap("OUTAGES");
            Assert.Contains("You're not logged in.", Shown);
            Tap("MORE");
            Assert.Contains("toolbar: (Log Out, disabled)", Shown);
            Tap("DASHBOARD");
            Assert.Contains("Welcome!", Shown);
        }

        [Fact]
        public async Task LibraryCalls_AnswerWithoutAPage()
        {
            // The mediators are called directly, with no device or page started, and share one
            // event aggregator.
            var events = new EventAggregator();
            Assert.True(await new AccountMediator(events).LoginAsync(Dana, DanaSsn));

            var bill = await new BillMediator(events).GetBillDetails("100200300411");
            Assert.Equal(0m, bill.TotalBalance);
            // The due date is compared as a plain date; with the clock set east of UTC, a shifted
            // date-only value would fail this exact match.
            Assert.Equal(new DateTime(2027, 1, 20), bill.DueDate);
            Assert.Equal(OutageStatus.NotElectric, await new OutageMediator(events).GetOutageStatus("100200300422"));
            Assert.Equal(new[] { "Customer Center Downtown", "Customer Center North" }, new PaymentLocationMediator().RetrieveCardList().Select(x => x.LocationName));
        }
    }
}
