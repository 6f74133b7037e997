/*
 * Drives the outage page from two inputs: whether the mediator reports a logged-in user, and the
 * outage status of that user's selected location. SetDisplayState maps these to the titles, action
 * text, light bulb image and three colours, and it runs again on LoginEvent, ChangeLocationEvent
 * and DataUpdateEvent. When logged out, the main action starts a login. With NoOutage it confirms
 * and submits an outage report, and otherwise it refreshes. A successful submit or refresh
 * publishes DataUpdateEvent, which this class also receives, so the page redraws from the updated
 * data.
 */
using System;
using System.Threading.Tasks;
using NordeBex.Mobile.Core.Events;
using NordeBex.Mobile.Core.Mediators.Interfaces;
using NordeBex.Mobile.Core.Models;
using NordeBex.Mobile.UI.Events;
using NordeBex.Mobile.UI.Utils;
using NordeBex.Mobile.UI.ViewModels.Partials;
using Prism.Commands;
using Prism.Events;
using Prism.Mvvm;
using Prism.Navigation;
using Prism.Services;
using Xamarin.Forms;

namespace NordeBex.Mobile.UI.ViewModels
{
    public class OutagesPageViewModel : BindableBase
    {
        /// <summary>
        /// Image file names and hex colours come in one set per display state. The Other set is
        /// used while logged out.
        /// </summary>
        private const string LightBulbOther = "LightBulbOther.png";
        private const string LightBulbHasOutage = "LightBulbOutage.png";
        private const string LightBulbNoOutage = "LightBulbNormal.png";
        private const string LightBulbNotElectric = "LightBulbNotElectric.png";

        private const string TextColorOther = "#505f6e";
        private const string TextColorHasOutage = "#6e3939";
        private const string TextColorNoOutage = "#146d50";
        private const string TextColorNotElectric = "#075180";

        private const string BackgroundColorOther = "#c9cdce";
        private const string BackgroundColorHasOutage = "#ec5e5e";
        private const string BackgroundColorNoOutage = "#28aa84";
        private const string BackgroundColorNotElectric = "#0a70b1";

        private const string BarBackgroundColorOther = "#b4b8ba";
        private const string BarBackgroundColorHasOutage = "#e25d5d";
        private const string BarBackgroundColorNoOutage = "#239e7a";
        private const string BarBackgroundColorNotElectric = "#0a6caa";

        private GlobalErrorPartialViewModel errorViewModel;
        private ServiceLocationPartialViewModel serviceLocationViewModel;
        private SocialMediaBarPartialViewModel socialMediaBarViewModel;
        private ImageSource lightBulbImage;
        private string textColor;
        private string backgroundColor;
        private string barBackgroundColor;
        private string title;
        private string subTitle;
        private string mainActionText;
        private bool hasElectricService;
        private bool isBusy;
        private bool isLoggedIn;
        private OutageStatus outageStatus;

        private readonly IEventAggregator eventAggregator;
        private readonly IPageDialogService pageDialogService;
        private readonly INavigationService navigationService;
        private readonly IOutageMediator outageMediator;

        public DelegateCommand MainActionCommand { get; set; }

        public DelegateCommand RefreshCommand { get; set; }

        public GlobalErrorPartialViewModel ErrorViewModel
        {
            get { return errorViewModel; }
            set { SetProperty(ref errorViewModel, value); }
        }

        public ServiceLocationPartialViewModel ServiceLocationViewModel
        {
            get { return serviceLocationViewModel; }
            set { SetProperty(ref serviceLocationViewModel, value); }
        }

        public SocialMediaBarPartialViewModel SocialMediaBarViewModel
        {
            get { return socialMediaBarViewModel; }
            set { SetProperty(ref socialMediaBarViewModel, value); }
        }

        public ImageSource LightBulbImage
        {
            get { return lightBulbImage; }
            set { SetProperty(ref lightBulbImage, value); }
        }

        public string TextColor
        {
            get { return textColor; }
            set { SetProperty(ref textColor, value); }
        }

        public string BackgroundColor
        {
            get { return backgroundColor; }
            set { SetProperty(ref backgroundColor, value); }
        }

        public string BarBackgroundColor
        {
            get { return barBackgroundColor; }
            set { SetProperty(ref barBackgroundColor, value); }
        }

        public String Title
        {
            get { return title; }
            set { SetProperty(ref title, value); }
        }

        public String SubTitle
        {
            get { return subTitle; }
            set { SetProperty(ref subTitle, value); }
        }

        public string MainActionText
        {
            get { return mainActionText; }
            set { SetProperty(ref mainActionText, value); }
        }

        public bool HasElectricService
        {
            get { return hasElectricService; }
            set { SetProperty(ref hasElectricService, value); }
        }

        public bool IsBusy
        {
            get { return isBusy; }
            set { SetProperty(ref isBusy, value); }
        }

        public bool IsLoggedIn
        {
            get { return isLoggedIn; }
            set { SetProperty(ref isLoggedIn, value); }
        }

        public OutageStatus OutageStatus
        {
            get { return outageStatus; }
            set { SetProperty(ref outageStatus, value); }
        }

        public OutagesPageViewModel(IEventAggregator eventAggregator, IPageDialogService pageDialogService,
            INavigationService navigationService, IOutageMediator outageMediator, IDeviceMediator deviceMediator)
        {
            this.eventAggregator = eventAggregator;
            this.pageDialogService = pageDialogService;
            this.navigationService = navigationService;
            this.outageMediator = outageMediator;

            eventAggregator.GetEvent<LoginEvent>().Subscribe(SetLoginStatus);
            eventAggregator.GetEvent<ChangeLocationEvent>().Subscribe(SetDisplayState);
            eventAggregator.GetEvent<DataUpdateEvent>().Subscribe(SetDataHasUpdated);

            // The main action observes only IsBusy because it must stay usable when logged out,
            // where it starts the login.
            MainActionCommand =
                DelegateCommand.FromAsyncHandler(SubmitMainAction, CanSubmitMainAction).ObservesProperty(() => IsBusy);

            // Refresh is enabled only when logged in and idle. ObservesProperty re-checks
            // CanExecute whenever IsLoggedIn or IsBusy raises PropertyChanged.
            RefreshCommand = DelegateCommand.FromAsyncHandler(SubmitRefresh, CanSubmitRefresh)
                .ObservesProperty(() => IsLoggedIn)
                .ObservesProperty(() => IsBusy);

            ErrorViewModel = new GlobalErrorPartialViewModel();
            ServiceLocationViewModel = new ServiceLocationPartialViewModel(navigationService);
            SocialMediaBarViewModel = new SocialMediaBarPartialViewModel(navigationService, deviceMediator);

            // This call runs last because it reaches ErrorViewModel.Hide through
            // SetDataHasUpdated. When logged in, it also reads CurrentUser.SelectedLocation. It
            // sets the first display state without waiting for an event.
            SetLoginStatus(outageMediator.IsLoggedIn());
        }

        private bool CanSubmitMainAction()
        {
            return !IsBusy;
        }

        private async Task SubmitMainAction()
        {
            if (IsLoggedIn)
            {
                // Any status other than NoOutage, including HasOutage, NotElectric and Unknown,
                // turns the main action into a refresh.
                if (OutageStatus == OutageStatus.NoOutage)
                {
                    // IsBusy is raised before the confirmation dialog, so both commands stay
                    // disabled while it is open. A Cancel answer skips the submit and goes
                    // straight to the reset below.
                    IsBusy = true;
                    ErrorViewModel.Hide();

                    ServiceLocation location = outageMediator.CurrentUser.SelectedLocation;

                    if (await
                        pageDialogService.DisplayAlertAsync("Report an Outage",
                            $"Are you sure you want to report an electric outage for {location.Address}?", "OK", "Cancel"))
                    {
                        // On success, the location records the submission time and DataUpdateEvent
                        // is published. This view model's own subscriber then hides the error and
                        // redraws from the location's status. A false result shows the error panel
                        // instead.
                        if (await outageMediator.SubmitOutage(location.AccountNumber))
                        {
                            location.SetOutageSubmissionTime();

                            eventAggregator.GetEvent<DataUpdateEvent>().Publish();
                        }
                        else
                        {
                            ErrorViewModel.Show();
                        }
                    }

                    // Reached whether the dialog was confirmed or cancelled, and whatever the
                    // submit returned.
                    IsBusy = false;
                }
                else
                {
                    // Refresh 
                    await SubmitRefresh();
                }
            }
            else
            {
                // When logged out, the action hands over to LoginManager with this page's
                // navigation service and the outage mediator.
                await LoginManager.Login(navigationService, outageMediator);
            }
        }

        private bool CanSubmitRefresh()
        {
            return IsLoggedIn && !IsBusy;
        }

        private async Task SubmitRefresh()
        {
            IsBusy = true;
            ErrorViewModel.Hide();

            // The result has three states. True publishes DataUpdateEvent, null shows the error
            // panel, and false does neither, leaving only the hidden error and the IsBusy reset.
            // For example, null runs Hide and then Show, so the panel ends up visible.
            bool? refreshResult = await outageMediator.RefreshUserData();
            if (refreshResult != null && (bool) refreshResult)
            {
                eventAggregator.GetEvent<DataUpdateEvent>().Publish();
            }
            else if (refreshResult == null)
            {
                ErrorViewModel.Show();
            }

            IsBusy = false;
        }

        private void SetLoginStatus(bool loggedIn)
        {
            // IsLoggedIn is set first so that SetDisplayState takes the matching branch, and so
            // that RefreshCommand's CanExecute is re-checked through ObservesProperty.
            IsLoggedIn = loggedIn;
            SetDataHasUpdated();
        }

        /// <summary>
        /// Reached from DataUpdateEvent and from SetLoginStatus. A ChangeLocationEvent goes
        /// straight to SetDisplayState and leaves the error panel as it is.
        /// </summary>
        private void SetDataHasUpdated()
        {
            ErrorViewModel.Hide();
            SetDisplayState();
        }

        /// <summary>
        /// Signed in, this needs CurrentUser and its SelectedLocation to be set. A status not in
        /// the switch, such as Unknown, leaves the earlier text and colours as they were.
        /// </summary>
        private void SetDisplayState()
        {
            if (IsLoggedIn)
            {
                // OutageStatus is stored before the switch, so it holds the location's status even
                // when no case matches. SubmitMainAction reads it to choose between reporting and
                // refreshing.
                OutageStatus = outageMediator.CurrentUser.SelectedLocation.OutageStatus;

                switch (OutageStatus)
                {
                    case OutageStatus.NoOutage:
                        Title = "You are good!";
                        SubTitle = "No electric outages reported";
                        MainActionText = "REPORT AN OUTAGE";
                        // The file name string converts implicitly to an ImageSource.
                        LightBulbImage = LightBulbNoOutage;
                        TextColor = TextColorNoOutage;
                        BackgroundColor = BackgroundColorNoOutage;
                        BarBackgroundColor = BarBackgroundColorNoOutage;
                        HasElectricService = true;
                        break;
                    case OutageStatus.HasOutage:
                        Title = "We're on it!";
                        SubTitle = "An electric outage has been reported";
                        MainActionText = "CHECK FOR UPDATES";
                        LightBulbImage = LightBulbHasOutage;
                        TextColor = TextColorHasOutage;
                        BackgroundColor = BackgroundColorHasOutage;
                        BarBackgroundColor = BarBackgroundColorHasOutage;
                        HasElectricService = true;
                        break;
                    case OutageStatus.NotElectric:
                        Title = "No electric service.";
                        SubTitle = "Sorry, this location does not have Riverbend electric service";
                        MainActionText = "NOT AVAILABLE";
                        LightBulbImage = LightBulbNotElectric;
                        TextColor = TextColorNotElectric;
                        BackgroundColor = BackgroundColorNotElectric;
                        BarBackgroundColor = BarBackgroundColorNotElectric;
                        // HasElectricService is false only for NotElectric. The logged-out state
                        // also sets it to true.
                        HasElectricService = false;
                        break;
                }
            }
            else
            {
                Title = "You're not logged in.";
                SubTitle = "Login to report an electric outage and see outage status";
                MainActionText = "LOG IN";
                LightBulbImage = LightBulbOther;
                TextColor = TextColorOther;
                BackgroundColor = BackgroundColorOther;
                BarBackgroundColor = BarBackgroundColorOther;
                HasElectricService = true;
                // When logged out, the status is reset to Unknown rather than kept from the
                // previous session.
                OutageStatus = OutageStatus.Unknown;
            }
        }
    }
}
