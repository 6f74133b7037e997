using System.Threading.Tasks;
using NordeBex.Mobile.Core.Mediators.Interfaces;
using Prism.Navigation;

namespace NordeBex.Mobile.UI.Utils
{
    public static class LoginManager
    {
        /// <summary>
        /// Opens the sign-in page; a device that still holds a session whose user is not loaded
        /// goes to LoadingPage to load it instead, as MainNavigationPageViewModel does.
        /// </summary>
        public static async Task Login(INavigationService navigationService, IBaseMediator mediator)
        {
            if (mediator.IsDeviceLoggedIn() && !mediator.IsLoggedIn())
            {
                NavigationParameters navParams = new NavigationParameters();
                navParams["getUserData"] = true;

                await navigationService.NavigateAsync("LoadingPage", navParams, true, false);
            }
            else
            {
                await navigationService.NavigateAsync("NavigationPage/LoginPage", null, true);
            }
        }
    }
}
