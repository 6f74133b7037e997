/*
 * Checks the rules beneath the user jobs by calling the mediators and models directly, mostly
 * without a page. The session tests log in against the shared server and change the user. They
 * then refresh, or force failures by stopping or restarting the server; a restart discards the
 * server's tokens, so the next authorised call gets a 401. The push tests create short-lived
 * devices to set the platform, then read the stored settings to see whether a registration id was
 * saved.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using NordeBex.Mobile.Core.Events;
using NordeBex.Mobile.Core.Mediators;
using NordeBex.Mobile.Core.Models;
using Plugin.Settings;
using Prism.Events;
using Xunit;

namespace NordeBex.Tests
{
    /// <summary>
    /// The rules the jobs rest on: session refresh and merge, models, API failure mapping and
    /// push registration's quiet returns.
    /// </summary>
    public class RuleTests : AppTest
    {
        [Fact]
        public async Task RefreshUserData_RefreshesOnlyAfterFiveSeconds_KeepingTheSelectionAndOutageReportTimes()
        {
            var account = new AccountMediator(new EventAggregator());
            // Before any login there is no user, so the refresh gives false.
            Assert.False(await account.RefreshUserData());
            Assert.True(await account.LoginAsync(Dana, DanaSsn));
            Assert.Equal(Dana, account.CurrentUser.SelectedLocation.AccountNumber);
            account.CurrentUser.ChangeSelectedLocation("100200300411");
            account.CurrentUser.Locations[0].SetOutageSubmissionTime();
            var reported = account.CurrentUser.Locations[0].LastOutageSubmission;
            var before = account.CurrentUser;

            // Within five seconds of login a refresh does nothing and keeps the same user object;
            // after 5.1 s it fetches a new one.
            Assert.False(await account.RefreshUserData());
            Assert.Same(before, account.CurrentUser);
            await Task.Delay(5100);
            Assert.True(await account.RefreshUserData());

            Assert.NotSame(before, account.CurrentUser);
            // The new user keeps the changed selection and the first location's report time, while
            // the never-reported second location stays null, so both come from the old user.
            Assert.Equal("100200300411", account.CurrentUser.SelectedLocation.AccountNumber);
            Assert.Equal(reported, account.CurrentUser.Locations[0].LastOutageSubmission);
            Assert.Null(account.CurrentUser.Locations[1].LastOutageSubmission);
        }

        [Fact]
        public async Task CallApi_A401SignsOutAndPublishesApiLogoutOnce_WhileOtherFailuresKeepTheSession()
        {
            var events = new EventAggregator();
            int logouts = 0;
            events.GetEvent<ApiLogoutEvent>().Subscribe(() => logouts++);
            var account = new AccountMediator(events);
            var bill = new BillMediator(events);
            await account.LoginAsync(Dana, DanaSsn);

            // Asking for another customer's bill gives null but keeps the session.
            Assert.Null(await bill.GetBillDetails(Sam));
            Assert.True(account.IsLoggedIn());
            // After the restart the old token is rejected, and both calls get a 401; the logout
            // event is still published only once.
            Server.Stop();
            Server.Start();
            Assert.Null(await bill.GetBillDetails(Dana));
            Assert.Null(await bill.GetCurrentBillUrl(Dana));

            Assert.False(account.IsDeviceLoggedIn());
            Assert.False(account.IsLoggedIn());
            Assert.Equal(1, logouts);
        }

        [Fact]
        public async Task RefreshUserData_GivesNullWhenTheCallFails()
        {
            var account = new AccountMediator(new EventAggregator());
            await account.LoginAsync(Dana, DanaSsn);
            // Clearing the static session removes the last-update time, so the refresh skips its
            // five-second wait and calls the stopped server; it gives null while the stored
            // session remains.
            ForgetSession();
            Server.Stop();
            try
            {
                Assert.Null(await account.RefreshUserData());
                Assert.True(account.IsDeviceLoggedIn());
            }
            finally
            {
                Server.Start();
            }
        }

        [Fact]
        public async Task RegisterForNotifications_ReturnsQuietly_SignedOut_WithoutHandle_OrOnAnotherPlatform()
        {
            var events = new EventAggregator();
            var notifications = new NotificationMediator(events);
            using (new Phone.Device("UWP"))
            {
                // On UWP, neither setting a handle nor registering, even after login, saves a
                // registration id.
                await notifications.SetDeviceHandle("handle-quiet");
                Assert.False(CrossSettings.Current.Contains("NotificationHubRegistrationId"));
                await new AccountMediator(events).LoginAsync(Dana, DanaSsn);
                await notifications.RegisterForNotifications();
                Assert.False(CrossSettings.Current.Contains("NotificationHubRegistrationId"));
            }
            using (new Phone.Device("Android"))
            {
                // On Android with the stored handle removed, registering returns without saving an
                // id; setting a handle then registers it.
                CrossSettings.Current.Remove("NotificationDeviceHandle");
                await notifications.RegisterForNotifications();
                Assert.False(CrossSettings.Current.Contains("NotificationHubRegistrationId"));
                await notifications.SetDeviceHandle("handle-android");
                Assert.True(Server.Logged("platform 3 handle handle-android"));
            }
        }

        [Fact]
        public void ServiceLocation_ReadsHasOutageForOneMinuteAfterAReport()
        {
            var location = new ServiceLocation { OutageStatus = OutageStatus.NoOutage };
            Assert.Equal(OutageStatus.NoOutage, location.OutageStatus);
            // 55 s after a report the status reads HasOutage despite the stored NoOutage; at 65 s
            // the stored value shows again, so the cutoff lies between them.
            location.LastOutageSubmission = DateTime.UtcNow.AddSeconds(-55);
            Assert.Equal(OutageStatus.HasOutage, location.OutageStatus);
            location.LastOutageSubmission = DateTime.UtcNow.AddSeconds(-65);
            Assert.Equal(OutageStatus.NoOutage, location.OutageStatus);
        }

        [Theory]
        [InlineData("123456789012", "123456-789012")]
        [InlineData("12345678901", "12345678901")]
        [InlineData(null, null)]
        public void AccountNumberForDisplay_SplitsOnlyTwelveCharacterNumbers(string accountNumber, string shown)
        {
            // Twelve characters are split six and six with a hyphen, eleven are returned unchanged
            // and null stays null.
            Assert.Equal(shown, new ServiceLocation { AccountNumber = accountNumber }.AccountNumberForDisplay);
        }

        [Fact]
        public void ChangeSelectedLocation_AcceptsOnlyAnotherKnownLocation()
        {
            var user = new User
            {
                Locations = new List<ServiceLocation> { new ServiceLocation { AccountNumber = "A" }, new ServiceLocation { AccountNumber = "B" } }
            };
            Assert.Null(user.SelectedLocation);
            Assert.True(user.ChangeSelectedLocation("B"));
            // Choosing the current location again, an unknown number or a blank string each give
            // false and leave B selected.
            Assert.False(user.ChangeSelectedLocation("B"));
            Assert.False(user.ChangeSelectedLocation("C"));
            Assert.False(user.ChangeSelectedLocation(" "));
            Assert.Equal("B", user.SelectedLocation.AccountNumber);
        }

        [Fact]
        public void GetFullHoursDisplay_SkipsMissingDaysAndBlankTimes()
        {
            var week = new PaymentLocationWeek
            {
                Weekday = new PaymentLocationServiceTime { WalkIn = "8am - 5pm", DriveThru = " " },
                Sunday = new PaymentLocationServiceTime { DriveThru = "Closed" }
            };
            var n = Environment.NewLine;
            // Weekday prints as Mon-Fri with only the walk-in time, because the blank drive-thru
            // is skipped; Saturday is missing and so left out, and each day label ends with a
            // space before the newline.
            Assert.Equal($"Mon-Fri: {n}WalkIn 8am - 5pm{n}Sun: {n}Drive-Thru Closed", week.GetFullHoursDisplay());
        }
    }
}
