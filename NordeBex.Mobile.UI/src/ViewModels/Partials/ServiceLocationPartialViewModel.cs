/*
 * Keeps the login state, selected address and change-location command in step with the account
 * mediator. It reads the current state once at construction, then follows LoginEvent and
 * ChangeLocationEvent through the event aggregator. The change command is enabled only when a
 * logged-in user has more than one location, and it opens MyAccountsPage inside a new
 * NavigationPage.
 */
using Prism.Commands;
using Prism.Mvvm;
using Prism.Navigation;
using System;
using System.Threading.Tasks;

using NordeBex.Mobile.Core.Mediators.Interfaces;
using NordeBex.Mobile.UI.Events;
using CommonServiceLocator;

namespace NordeBex.Mobile.UI.ViewModels.Partials
{
    public class ServiceLocationPartialViewModel : BindableBase
    {
        public DelegateCommand ChangeLocationCommand { get; set; }

        public string Address
        {
            get => address;
            set => SetProperty(ref address, value);
        }

        public bool IsLoggedIn
        {
            get => isLoggedIn;
            set => SetProperty(ref isLoggedIn, value);
        }

        public bool HasMultipleLocations
        {
            get => hasMultipleLocations;
            set => SetProperty(ref hasMultipleLocations, value);
        }

        public ServiceLocationPartialViewModel(INavigationService navigationService)
        {
            this.navigationService = navigationService;

            accountMediator = ServiceLocator.Current.GetInstance<IAccountMediator>();

            var eventAggregator = ServiceLocator.Current.GetInstance<Prism.Events.IEventAggregator>();
            eventAggregator.GetEvent<LoginEvent>().Subscribe(SetLoginStatus);
            eventAggregator.GetEvent<ChangeLocationEvent>().Subscribe(SetAddress);

            // ObservesProperty re-queries CanChangeLocation whenever HasMultipleLocations changes,
            // so the command state follows logins and logouts.
            ChangeLocationCommand = DelegateCommand.FromAsyncHandler(HandleChangingLocation, CanChangeLocation)
                                                   .ObservesProperty(() => HasMultipleLocations);

            // The initial sync is needed because the subscriptions only report later changes.
            SetLoginStatus(accountMediator.IsLoggedIn());
        }

        private bool CanChangeLocation()
        {
            return this.HasMultipleLocations;
        }

        private async Task HandleChangingLocation()
        {
            await navigationService.NavigateAsync("NavigationPage/MyAccountsPage");
        }

        private void SetLoginStatus(bool loggedIn)
        {
            IsLoggedIn = loggedIn;
            // With two locations this is true and with one it is false; when logged out, && stops
            // before CurrentUser is read.
            HasMultipleLocations = loggedIn && accountMediator.CurrentUser.Locations.Count > 1;
            SetAddress();
        }

        private void SetAddress()
        {
            // Logged-out users see an empty address; SelectedLocation must be non-null while
            // logged in.
            Address = (IsLoggedIn) ? accountMediator.CurrentUser.SelectedLocation.Address : string.Empty;
        }

        #region Private Members

        private string address;
        private bool isLoggedIn;
        private bool hasMultipleLocations;

        private readonly INavigationService navigationService;
        private readonly IAccountMediator accountMediator;

        #endregion
    }
}
