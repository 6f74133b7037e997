/*
 * Restores the signed-in user's data behind a loading page and then closes it. When navigated to
 * with a getUserData parameter, it refreshes account data if the device is signed in but the
 * mediator has no logged-in user, publishes LoginEvent(true) on success and goes back. On failure
 * it offers an action sheet to retry, log out or close. Any LoginEvent reporting logged out also
 * closes the page.
 */
using System;
using System.Threading.Tasks;
using Prism.Events;
using Prism.Navigation;
using Prism.Services;
using Prism.Mvvm;
using NordeBex.Mobile.Core.Mediators.Interfaces;
using NordeBex.Mobile.UI.Events;

namespace NordeBex.Mobile.UI.ViewModels
{
	public class LoadingPageViewModel : BindableBase, INavigationAware
    {
        /// <summary>
        /// These constants are both the action-sheet button labels and the values the switch
        /// matches, so changing one changes both.
        /// </summary>
        private const string TryAgainMessage = "Try Again";
        private const string LogOutMessage = "Log Out";

		protected IEventAggregator eventAggregator;
		protected INavigationService navigationService;
        protected IPageDialogService pageDialogService;
        protected IAccountMediator accountMediator;

		public LoadingPageViewModel(IEventAggregator eventAggregator, INavigationService navigationService, IPageDialogService pageDialogService, IAccountMediator accountMediator)
        {
			this.eventAggregator = eventAggregator;
			this.navigationService = navigationService;
            this.pageDialogService = pageDialogService;
            this.accountMediator = accountMediator;

			eventAggregator.GetEvent<LoginEvent>().Subscribe(HandleLogin);
        }

        #region navigation
        public void OnNavigatedFrom(NavigationParameters parameters)
        {
        }

        /// <summary>
        /// Only navigation carrying the getUserData key starts the fetch; other arrivals leave the
        /// page as it is.
        /// </summary>
        public async void OnNavigatedTo(NavigationParameters parameters)
        {
            if(parameters.ContainsKey("getUserData"))
            {
                await GetUserData();
            }
        }
        #endregion

        #region user data
        private async Task GetUserData()
        {
            // If the device is not signed in, or the mediator already reports logged in, there is
            // nothing to load and the page closes straight away.
            if(accountMediator.IsDeviceLoggedIn() && !accountMediator.IsLoggedIn())
            {
                var getUserResult = await accountMediator.RefreshUserData();
                // Success also requires the mediator to report logged in afterwards; anything else
                // prompts while the device is still signed in.
                if (getUserResult != null && (bool)getUserResult && accountMediator.IsLoggedIn())
                {
                    eventAggregator.GetEvent<LoginEvent>().Publish(true);
                    await Close();
                }
                else if(getUserResult == null || accountMediator.IsDeviceLoggedIn())
                {
                    // No prompt when a 401 signed the device out: its LoginEvent has closed the page.
                    var result = await pageDialogService.DisplayActionSheetAsync("Unable to retrieve your information, what would you like to do?", "Close", null, TryAgainMessage, LogOutMessage);
                    // Try Again recurses into GetUserData, which rechecks the sign-in conditions
                    // and may close instead of retrying; the Close button and any other result
                    // fall to default and close.
                    switch(result)
                    {
                        case TryAgainMessage:
                            await GetUserData();
                            break;
                        case LogOutMessage:
                            // Logs out through the mediator before closing; no LoginEvent is
                            // published on this path.
                            accountMediator.Logout();
                            await Close();
                            break;
                        default:
                            await Close();
                            break;
                    }
                }
            }
            else
            {
                await Close();
            }
        }
        #endregion

        #region close
        /// <summary>
        /// Single exit path used for success, logout, cancel and a logged-out LoginEvent.
        /// </summary>
        private async Task Close()
		{
			await this.navigationService.GoBackAsync(null, true, true);
		}
        #endregion

        #region events
        /// <summary>
        /// Only a logged-out event closes the page; a logged-in event is ignored here because
        /// GetUserData closes on success itself.
        /// </summary>
        private async void HandleLogin(bool isLoggedIn)
		{
			if (!isLoggedIn)
			{
				await Close();
			}
        }
        #endregion
    }
}
