/*
 * Turns one ServiceLocation into the display values of a dashboard card: address, account number,
 * currency-formatted balance, due date and an outage badge whose text, image and colors come from
 * the location's outage status. Everything is computed once in the constructor, so a card shows
 * the state of the location it was built from. Its two commands first select that location on the
 * current user and publish ChangeLocationEvent when the selection changed. They then publish
 * TabNavigationEvent to jump to the Bill or Outages tab with its navigation reset.
 */
using NordeBex.Mobile.Core.Mediators.Interfaces;
using NordeBex.Mobile.Core.Models;

using Prism.Commands;
using Prism.Events;
using Prism.Mvvm;
using Xamarin.Forms;
using NordeBex.Mobile.UI.Events;

namespace NordeBex.Mobile.UI.ViewModels.Partials
{
    public class DashboardCardPartialViewModel : BindableBase
    {
        #region Constants
        /// <summary>
        /// Badge text, image file and color pairs for the two known outage states; the constructor
        /// copies one complete set into the properties.
        /// </summary>
        private const string NoOutageText = "No Electric Outages Reported";
        private const string HasOutageText = "Electric Outage Reported";

        private const string LightBulbGreen = "DashboardLightBulbNormal.png";
        private const string LightBulbRed = "DashboardLightBulbOutage.png";

        private const string TextColorGreen = "#147658";
        private const string TextColorRed = "#6e3939";

        private const string BackgroundColorGreen = "#28aa84";
        private const string BackgroundColorRed = "#ec5e5e";

        #endregion

        #region Properties

        public DelegateCommand BillPageNavigationCommand { get; set; }

        public DelegateCommand OutagePageNavigationCommand { get; set; }

        public string StreetName
        {
            get => this.streetName;
            set => SetProperty(ref streetName, value);
        }

        public string AccountNumber
        {
            get => this.accountNumber;
            set => SetProperty(ref accountNumber, value);
        }

        public string TotalDue
        {
            get => this.totalDue;
            set => SetProperty(ref totalDue, value);
        }

        public string DueDate
        {
            get => dueDate;
            set => SetProperty(ref dueDate, value);
        }

        public bool DisplayOutageStatus
        {
            get => displayOutageStatus;
            set => SetProperty(ref displayOutageStatus, value);
        }

        public string OutageStatusText
        {
            get => outageStatusText;
            set => SetProperty(ref outageStatusText, value);
        }

        public ImageSource OutageStatusImage
        {
            get => this.outageStatusImage;
            set => SetProperty(ref outageStatusImage, value);
        }

        public string OutageStatusTextColor
        {
            get => outageStatusTextColor;
            set => SetProperty(ref outageStatusTextColor, value);
        }

        public string OutageStatusBackgroundColor
        {
            get => outageStatusBackgroundColor;
            set => SetProperty(ref outageStatusBackgroundColor, value);
        }

        #endregion

        #region Constructors

        /// <summary>
        /// location and location.BillDetail must be non-null because both are read here;
        /// accountMediator.CurrentUser is read only when a command runs.
        /// </summary>
        public DashboardCardPartialViewModel(ServiceLocation location, IEventAggregator eventAggregator, IAccountMediator accountMediator) : base()
        {
            // The due date is formatted as it came, e.g. "Mar. 5, 2024", so a date-only value
            // keeps its day on any device offset.
            string dueDateDisplay = location.BillDetail.DueDate.ToString("MMM. d, yyyy");

            StreetName = location.Address;
            AccountNumber = location.AccountNumberForDisplay;
            // The "C" format uses the current culture, so 42.5 shows as "$42.50" under en-US.
            TotalDue = location.BillDetail.TotalBalance.ToString("C");
            DueDate = $"Due {dueDateDisplay}";

            // Only HasOutage and NoOutage show the badge; any other status hides it, sets both
            // colors to White and leaves the text and image null.
            switch (location.OutageStatus)
            {
                case OutageStatus.HasOutage:
                    // Has outage
                    DisplayOutageStatus = true;
                    OutageStatusText = HasOutageText;
                    // The file name string becomes an ImageSource through the implicit string
                    // conversion in Xamarin.Forms, which loads it as a file image.
                    OutageStatusImage = LightBulbRed;
                    OutageStatusTextColor = TextColorRed;
                    OutageStatusBackgroundColor = BackgroundColorRed;
                    break;
                case OutageStatus.NoOutage:
                    // No outage
                    DisplayOutageStatus = true;
                    OutageStatusText = NoOutageText;
                    OutageStatusImage = LightBulbGreen;
                    OutageStatusTextColor = TextColorGreen;
                    OutageStatusBackgroundColor = BackgroundColorGreen;
                    break;
                default:
                    // No outage status
                    DisplayOutageStatus = false;
                    OutageStatusTextColor = "White";
                    OutageStatusBackgroundColor = "White";
                    break;
            }

            // Set up our navigation commands
            this.BillPageNavigationCommand = new DelegateCommand(() => { 
                // ChangeLocationEvent is published only when ChangeSelectedLocation returns true,
                // and before the tab event, so subscribers such as ServiceLocationPartialViewModel
                // refresh their address first; the tab switch is published either way.
                if (accountMediator.CurrentUser.ChangeSelectedLocation(location.AccountNumber))
                {
                    eventAggregator.GetEvent<ChangeLocationEvent>().Publish();
                }

                // Set the tab navigation
                eventAggregator.GetEvent<TabNavigationEvent>().Publish(new TabNavigationEventArgs {
                    TabIdentity = "Bill",
                    ResetNavigation = true
                });
            });

            // Same steps as the bill command with the same captured location, but this one targets
            // the Outages tab.
            this.OutagePageNavigationCommand = new DelegateCommand(() => {
                if (accountMediator.CurrentUser.ChangeSelectedLocation(location.AccountNumber))
                {
                    eventAggregator.GetEvent<ChangeLocationEvent>().Publish();
                }

                // Set the tab navigation
                eventAggregator.GetEvent<TabNavigationEvent>().Publish(new TabNavigationEventArgs {
                    TabIdentity = "Outages",
                    ResetNavigation = true
                });
            });
        }

        #endregion

        #region Private Members

        /// <summary>
        /// Backing fields for the bindable properties; SetProperty writes them and raises
        /// PropertyChanged only when a value differs.
        /// </summary>
        string streetName;
        string accountNumber;
        string totalDue;
        string dueDate;

        bool displayOutageStatus;
        string outageStatusText;
        ImageSource outageStatusImage;
        string outageStatusTextColor;
        string outageStatusBackgroundColor;
        #endregion
    }
}
