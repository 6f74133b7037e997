/*
 * Backs the More page: logout, plus links to the outage center web page, two social destinations
 * through the device mediator, and the bundled terms and privacy pages. IsLoggedIn is read from
 * the account mediator at construction and then follows LoginEvent; together with IsBusy it gates
 * logout. Logging out publishes LoginEvent(false), to which the bill and loading page view models
 * subscribe.
 */
using Prism.Commands;
using Prism.Events;
using Prism.Mvvm;
using Prism.Navigation;
using Prism.Services;
using System;
using System.Threading.Tasks;
using NordeBex.Mobile.Core.Mediators.Interfaces;
using NordeBex.Mobile.Core.Models;
using NordeBex.Mobile.UI.Events;

namespace NordeBex.Mobile.UI.ViewModels
{
    public class MorePageViewModel : BindableBase
    {
        #region properties
        public DelegateCommand LogoutCommand { get; set; }
        public DelegateCommand OutageCenterCommand { get; set; }
        public DelegateCommand TwitterCommand { get; set; }
        public DelegateCommand FacebookCommand { get; set; }
		public DelegateCommand TermsAndConditionsCommand { get; set; }
		public DelegateCommand PrivacyPolicyCommand { get; set; }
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

		private bool isBusy;
		private bool isLoggedIn;

		private readonly IEventAggregator eventAggregator;
		private readonly IAccountMediator accountMediator;
		private readonly IPageDialogService pageDialogService;
        #endregion

        #region constructor
        public MorePageViewModel(IEventAggregator eventAggregator, IPageDialogService pageDialogService, INavigationService navigationService, IAccountMediator accountMediator, IDeviceMediator deviceMediator)
            {
			this.eventAggregator = eventAggregator;
			this.accountMediator = accountMediator;
			this.pageDialogService = pageDialogService;

            // Setup subscriptions
            eventAggregator.GetEvent<LoginEvent>().Subscribe((loggedIn) => { IsLoggedIn = loggedIn; });

            // Setup Commands
            LogoutCommand = DelegateCommand.FromAsyncHandler(Logout, CanLogout)
                .ObservesProperty(() => IsLoggedIn)
                .ObservesProperty(() => IsBusy);
            // NavigateAsync is not awaited, so the command returns before the web page opens.
            OutageCenterCommand = new DelegateCommand(() => {
                var parameters = new NavigationParameters();
                parameters["title"] = "Outage Center";
                parameters["url"] = "https://www.utility.example/outage-center/";
                navigationService.NavigateAsync("WebPage", parameters, null, true);
            });
            // Method groups bind straight to the device mediator, with no CanExecute.
            TwitterCommand = new DelegateCommand(deviceMediator.NavigateToTwitter);
            FacebookCommand = new DelegateCommand(deviceMediator.NavigateToFacebook);
			TermsAndConditionsCommand = new DelegateCommand(() => {
				navigationService.NavigateAsync("TermsAndConditionsPage", null, null, true);
			});
			PrivacyPolicyCommand = new DelegateCommand(() => {
				navigationService.NavigateAsync("PrivacyPolicyPage", null, null, true);
			});

			IsLoggedIn = accountMediator.IsLoggedIn();
		}
        #endregion

        #region logout
        private bool CanLogout()
		{
            return (IsLoggedIn && !IsBusy);
		}

		/// <summary>
		/// Cancel in the confirmation returns false and nothing changes; on OK the mediator logs
		/// out and LoginEvent(false) then tells subscribers, including this view model's own
		/// handler, which clears IsLoggedIn.
		/// </summary>
		private async Task Logout()
		{
            if(await this.pageDialogService.DisplayAlertAsync("Logout", "Are you sure you want to logout?", "OK", "Cancel")) {
                IsBusy = true;
                accountMediator.Logout();
                eventAggregator.GetEvent<LoginEvent>().Publish(false);
                IsBusy = false;
            }
		}
        #endregion
    }
}
