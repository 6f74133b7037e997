/*
 * Backs the dashboard page: it tracks login state, shows a welcome text, and builds one card view
 * model for each location of the current user taken from the account mediator. Login events and
 * data-update events both end in SetDisplayState, so whenever either is published the welcome text
 * and cards are rebuilt. The refresh command is enabled only while logged in and not busy. A
 * successful refresh publishes DataUpdateEvent, which this view model's own subscription also
 * handles. The constructor subscribes first and then computes the initial state from the mediator.
 */
using NordeBex.Mobile.Core.Mediators.Interfaces;
using NordeBex.Mobile.UI.Events;
using NordeBex.Mobile.UI.Utils;
using NordeBex.Mobile.UI.ViewModels.Partials;
using Prism.Commands;
using Prism.Events;
using Prism.Mvvm;
using Prism.Navigation;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace NordeBex.Mobile.UI.ViewModels
{
	public class DashboardPageViewModel : BindableBase
	{
		#region Commands
		public DelegateCommand RefreshCommand { get; set; }
		public DelegateCommand LoginCommand { get; set; }
		#endregion

		#region public properties
		private GlobalErrorPartialViewModel errorViewModel;
		public GlobalErrorPartialViewModel ErrorViewModel
		{
			get { return errorViewModel; }
			set { SetProperty(ref errorViewModel, value); }
		}

		private List<DashboardCardPartialViewModel> locationViewModels;
		public List<DashboardCardPartialViewModel> LocationViewModels
		{
			get { return locationViewModels; }
			set { SetProperty(ref locationViewModels, value); }
		}

		private SocialMediaBarPartialViewModel socialMediaBarViewModel;
		public SocialMediaBarPartialViewModel SocialMediaBarViewModel
		{
			get { return socialMediaBarViewModel; }
			set { SetProperty(ref socialMediaBarViewModel, value); }
		}

		private bool isLoggedIn;
		public bool IsLoggedIn
		{
			get { return isLoggedIn; }
			set { SetProperty(ref isLoggedIn, value); }
		}

		private bool isBusy;
		public bool IsBusy
		{
			get { return isBusy; }
			set { SetProperty(ref isBusy, value); }
		}

		private string welcomeText;
		public string WelcomeText
		{
			get { return welcomeText; }
			set { SetProperty(ref welcomeText, value); }
		}
		#endregion

		#region private fields
		private readonly IEventAggregator eventAggregator;
		private readonly IAccountMediator accountMediator;
		#endregion

		public DashboardPageViewModel(
			IEventAggregator eventAggregator,  
			INavigationService navigationService,
			IAccountMediator accountMediator,
			IDeviceMediator deviceMediator
		)
		{
			this.eventAggregator = eventAggregator;
			this.accountMediator = accountMediator;
			eventAggregator.GetEvent<LoginEvent>().Subscribe(SetLoginStatus);
			eventAggregator.GetEvent<DataUpdateEvent>().Subscribe(SetDataHasUpdated);
			// ObservesProperty makes the command re-check CanSubmitRefresh whenever IsLoggedIn or
			// IsBusy raise a change notification, so the button enables and disables without
			// manual calls.
			RefreshCommand = DelegateCommand.FromAsyncHandler(SubmitRefresh, CanSubmitRefresh)
			                                .ObservesProperty(() => IsLoggedIn)
			                                .ObservesProperty(() => IsBusy);
			LoginCommand = DelegateCommand.FromAsyncHandler(async () => await LoginManager.Login(navigationService, accountMediator));
			// This must be assigned before SetLoginStatus runs below, because SetLoginStatus goes
			// through SetDataHasUpdated, which calls ErrorViewModel.Hide.
			ErrorViewModel = new GlobalErrorPartialViewModel();
			SocialMediaBarViewModel = new SocialMediaBarPartialViewModel(navigationService, deviceMediator);
			SetLoginStatus(accountMediator.IsLoggedIn());
		}

		private bool CanSubmitRefresh()
		{
			return IsLoggedIn && !IsBusy;
		}

		private async Task SubmitRefresh()
		{
			IsBusy = true;
			ErrorViewModel.Hide();
			// The result is a nullable bool with three outcomes: true publishes the update, null
			// shows the global error, and false does neither.
			var refreshWasSuccessful = await accountMediator.RefreshUserData();

			// if it was successful, publish the event
			if (refreshWasSuccessful == true) {
				// This instance subscribed to this event in its constructor, so publishing it also
				// reaches SetDataHasUpdated here and rebuilds the cards from the refreshed user.
				eventAggregator.GetEvent<DataUpdateEvent>().Publish();
			} else if (refreshWasSuccessful == null) {
				ErrorViewModel.Show();
			}
			IsBusy = false;
		}

		private void SetLoginStatus(bool loggedIn)
		{
			IsLoggedIn = loggedIn;
			SetDataHasUpdated();
		}

		private void SetDataHasUpdated()
		{
			ErrorViewModel.Hide();
			SetDisplayState();
		}

		/// <summary>
		/// The welcome text and cards are recomputed from scratch. For example, a user named Ann
		/// with two locations gets "Welcome, Ann!" and a new list of two cards; when logged out,
		/// the list is set to null.
		/// </summary>
		private void SetDisplayState()
		{
			if (IsLoggedIn) {
				// This relies on CurrentUser being set whenever IsLoggedIn is true.
				var user = accountMediator.CurrentUser;
				WelcomeText = $"Welcome, {user.Name}!";
				LocationViewModels = user.Locations.Select(x => new DashboardCardPartialViewModel(x, eventAggregator, accountMediator)).ToList();
			} else {
				WelcomeText = "Welcome!";
				LocationViewModels = null;
			}
		}
	}
}
