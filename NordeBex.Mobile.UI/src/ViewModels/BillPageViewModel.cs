/*
 * Drives the bill page: it shows the selected location's balance, due date and account lines, and
 * runs the page's actions through the bill mediator. Login, location-change and data-update events
 * all end in SetDisplayState, which rebuilds the bound text from the mediator's current user. The
 * four async commands share IsBusy: each raises it while it awaits the mediator and navigation,
 * and their CanExecute checks observe IsBusy (and, except the main action, IsLoggedIn) so the
 * buttons disable themselves meanwhile. A failed lookup shows the shared error partial instead of
 * navigating.
 */
using System;
using System.Threading.Tasks;
using Prism.Commands;
using Prism.Events;
using Prism.Mvvm;
using Prism.Navigation;
using Xamarin.Forms;
using NordeBex.Mobile.Core.Mediators.Interfaces;
using NordeBex.Mobile.Core.Models;
using NordeBex.Mobile.UI.Utils;
using NordeBex.Mobile.UI.ViewModels.Partials;
using NordeBex.Mobile.UI.Events;

namespace NordeBex.Mobile.UI.ViewModels
{
    public class BillPageViewModel : BindableBase
    {
        #region properties
        public DelegateCommand MainActionCommand { get; set; }
        public DelegateCommand RefreshCommand { get; set; }
        public DelegateCommand CurrentBillCommand { get; set; }
        public DelegateCommand BillHistoryCommand { get; set; }
        public DelegateCommand PhoneDialerCommand { get; set; }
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
        /// <summary>
        /// Opacity for the balance display: SetDisplayState sets it to 1 when the selected location
        /// owes a positive balance and to 0.35 otherwise.
        /// </summary>
        public float BalanceOpacity
        {
            get { return balanceOpacity; }
            set { SetProperty(ref balanceOpacity, value); }
        }
        public string BalanceDue
        {
            get { return balanceDue; }
            set { SetProperty(ref balanceDue, value); }
        }
        public string BalanceDueDate
        {
            get { return balanceDueDate; }
            set { SetProperty(ref balanceDueDate, value); }
        }
        /// <summary>
        /// Button label; "LOG IN" when signed out, matching SubmitMainAction, which starts login
        /// instead of payment in that case.
        /// </summary>
        public string MainActionText
        {
            get { return mainActionText; }
            set { SetProperty(ref mainActionText, value); }
        }
        /// <summary>
        /// The three card lines are filled only while logged in, with the user name, service
        /// address and display account number.
        /// </summary>
        public string BillCardLine1
        {
            get { return billCardLine1; }
            set { SetProperty(ref billCardLine1, value); }
        }
        public string BillCardLine2
        {
            get { return billCardLine2; }
            set { SetProperty(ref billCardLine2, value); }
        }
        public string BillCardLine3
        {
            get { return billCardLine3; }
            set { SetProperty(ref billCardLine3, value); }
        }
        /// <summary>
        /// Shared by all four async commands; raising it disables each of them through
        /// ObservesProperty, so a second tap cannot start another mediator call while one is
        /// pending.
        /// </summary>
        public bool IsBusy
        {
            get { return isBusy; }
            set { SetProperty(ref isBusy, value); }
        }
        /// <summary>
        /// Seeded from the mediator in the constructor and then kept in step by LoginEvent; it
        /// gates the bill and refresh commands and picks the branch in SetDisplayState and
        /// SubmitMainAction.
        /// </summary>
        public bool IsLoggedIn
        {
            get { return isLoggedIn; }
            set { SetProperty(ref isLoggedIn, value); }
        }

		private GlobalErrorPartialViewModel errorViewModel;
		private ServiceLocationPartialViewModel serviceLocationViewModel;
		private float balanceOpacity;
		private string balanceDue;
		private string balanceDueDate;
		private string mainActionText;
		private string billCardLine1;
		private string billCardLine2;
		private string billCardLine3;
		private bool isBusy;
		private bool isLoggedIn;

		private readonly IEventAggregator eventAggregator;
		private readonly INavigationService navigationService;
		private readonly IBillMediator billMediator;
        #endregion

        #region constructor
        public BillPageViewModel(IEventAggregator eventAggregator, INavigationService navigationService, IBillMediator billMediator, IDeviceMediator deviceMediator)
        {
            this.eventAggregator = eventAggregator;
            this.navigationService = navigationService;
            this.billMediator = billMediator;

            // Setup subscriptions
            eventAggregator.GetEvent<LoginEvent>().Subscribe(SetLoginStatus);
            // A location change only needs a redraw, so it goes straight to SetDisplayState
            // without hiding the error partial.
            eventAggregator.GetEvent<ChangeLocationEvent>().Subscribe(SetDisplayState);
            // SubmitRefresh publishes DataUpdateEvent too, so a successful refresh redraws this
            // page through this same subscription.
            eventAggregator.GetEvent<DataUpdateEvent>().Subscribe(SetDataHasUpdated);

            // Setup Commands
            MainActionCommand = DelegateCommand.FromAsyncHandler(SubmitMainAction, CanSubmitMainAction)
                .ObservesProperty(() => IsBusy);
            // Both bill links read an account number from the current user, so they are enabled
            // only when logged in and not busy.
            CurrentBillCommand = DelegateCommand.FromAsyncHandler(NavigateToCurrentBill, CanNavigateToUrl)
                .ObservesProperty(() => IsLoggedIn)
                .ObservesProperty(() => IsBusy);
            BillHistoryCommand = DelegateCommand.FromAsyncHandler(NavigateToBillHistory, CanNavigateToUrl)
                .ObservesProperty(() => IsLoggedIn)
                .ObservesProperty(() => IsBusy);
            RefreshCommand = DelegateCommand.FromAsyncHandler(SubmitRefresh, CanSubmitRefresh)
                .ObservesProperty(() => IsLoggedIn)
                .ObservesProperty(() => IsBusy);
            // No CanExecute: the support call stays enabled whether busy or logged out.
            PhoneDialerCommand = new DelegateCommand(() => { deviceMediator.MakeSupportPhoneCall(); });

            // Setup view models
            ErrorViewModel = new GlobalErrorPartialViewModel();
            ServiceLocationViewModel = new ServiceLocationPartialViewModel(navigationService);

            // IsLoggedIn must be set before SetDisplayState runs, because that method reads it to
            // choose between the account view and the logged-out defaults.
            IsLoggedIn = billMediator.IsLoggedIn();
            SetDisplayState();
        }
        #endregion

        #region display state
        /// <summary>
        /// In the logged-out branch only the balance, opacity and button label are reset; the due
        /// date and card lines keep whatever they last held.
        /// </summary>
        private void SetDisplayState()
        {
            if (IsLoggedIn)
            {
                var user = billMediator.CurrentUser;
                var location = user.SelectedLocation;

                // {0:C} uses the current culture's currency format, so a TotalBalance of 42.5
                // shows as $42.50 under en-US.
                BalanceDue = string.Format("{0:C}", location.BillDetail.TotalBalance);
                // The due date is formatted as it came, so a date-only value keeps its day on any
                // device offset.
                BalanceDueDate = string.Format("Total due {0:MMM d, yyyy}*", location.BillDetail.DueDate);
                // A zero or negative balance gives 0.35; anything above zero gives full opacity.
                BalanceOpacity = location.BillDetail.TotalBalance > 0 ? 1f : 0.35f;

                MainActionText = "MAKE A PAYMENT**";
                BillCardLine1 = user.Name;
                BillCardLine2 = location.Address;
                BillCardLine3 = location.AccountNumberForDisplay;
            }
            else
            {
                BalanceDue = "$0.00";
                BalanceOpacity = 0.35f;
                MainActionText = "LOG IN";
            }
        }
        #endregion

        #region main action
        /// <summary>
        /// Enabled whenever not busy, logged in or not, because a logged-out tap goes to login.
        /// </summary>
        private bool CanSubmitMainAction()
        {
            return (!IsBusy);
        }

        /// <summary>
        /// Logged out, it hands off to LoginManager without touching IsBusy or the error partial.
        /// </summary>
        private async Task SubmitMainAction()
        {
            if (IsLoggedIn)
            {
                IsBusy = true;
                ErrorViewModel.Hide();
                var accountNumber = this.billMediator.CurrentUser.SelectedLocation.AccountNumber;
                var data = await billMediator.GetOneTimePaymentValues(accountNumber);
                // A null result from the mediator counts as failure and shows the error partial
                // instead of navigating.
                if (data != null)
                {
					// These four keys are the ones OneTimePaymentPageViewModel reads to fill its
					// HTML form, so the names must match there.
					var navigationParameters = new NavigationParameters();
					navigationParameters["accountNumber"] = data.AccountNumber;
					navigationParameters["last4Ssn"] = data.Last4Ssn;
					navigationParameters["mobileFlag"] = data.MobileFlag;
					navigationParameters["evratoId"] = data.EvratoId;
					await this.navigationService.NavigateAsync("OneTimePaymentPage", navigationParameters, null, true);
                }
                else
                {
					ErrorViewModel.Show();
                }
                // IsBusy clears only after the navigation is awaited, so the commands stay
                // disabled until the page push finishes.
                IsBusy = false;
            }
            else
            {
                await LoginManager.Login(navigationService, billMediator);
            }
        }
        #endregion

        #region navigation
        private bool CanNavigateToUrl()
        {
            return (IsLoggedIn && !IsBusy);
        }

        /// <summary>
        /// Fetches the current-bill URL for the selected account and opens it in the shared WebPage
        /// with a title; a null, empty or whitespace URL shows the error partial instead.
        /// </summary>
        private async Task NavigateToCurrentBill()
        {
            IsBusy = true;
            ErrorViewModel.Hide();
            var accountNumber = this.billMediator.CurrentUser.SelectedLocation.AccountNumber;
            var url = await billMediator.GetCurrentBillUrl(accountNumber);
            if (!string.IsNullOrWhiteSpace(url))
            {
                var parameters = new NavigationParameters();
                parameters["title"] = "Current Bill";
                parameters["url"] = url;
                await this.navigationService.NavigateAsync("WebPage", parameters, null, true);
            }
            else
            {
                ErrorViewModel.Show();
            }
            IsBusy = false;
        }

        /// <summary>
        /// Same flow as NavigateToCurrentBill, with the bill history URL and title.
        /// </summary>
        private async Task NavigateToBillHistory()
        {
            IsBusy = true;
            ErrorViewModel.Hide();
            var accountNumber = this.billMediator.CurrentUser.SelectedLocation.AccountNumber;
            var url = await billMediator.GetBillHistoryUrl(accountNumber);
            if (!string.IsNullOrWhiteSpace(url))
            {
                var parameters = new NavigationParameters();
                parameters["title"] = "Bill History";
                parameters["url"] = url;
                await this.navigationService.NavigateAsync("WebPage", parameters, null, true);
            }
            else
            {
                ErrorViewModel.Show();
            }
            IsBusy = false;
        }
        #endregion

        #region refresh
        private bool CanSubmitRefresh()
		{
            return (IsLoggedIn && !IsBusy);
        }

        /// <summary>
        /// RefreshUserData gives a nullable result: true publishes DataUpdateEvent so every
        /// subscriber redraws, null shows the error partial, and false does neither.
        /// </summary>
        private async Task SubmitRefresh()
		{
            IsBusy = true;
			ErrorViewModel.Hide();
			var success = await billMediator.RefreshUserData();
			if (success != null && (bool)success)
			{
				eventAggregator.GetEvent<DataUpdateEvent>().Publish();
            }
            else if (success == null)
            {
                ErrorViewModel.Show();
            }
            IsBusy = false;
        }
        #endregion

        #region events
        /// <summary>
        /// The flag is updated first, since the redraw that follows branches on IsLoggedIn.
        /// </summary>
        private void SetLoginStatus(bool loggedIn)
        {
            IsLoggedIn = loggedIn;
            SetDataHasUpdated();
        }

		/// <summary>
		/// Hides an error left from an earlier attempt before redrawing with the new data.
		/// </summary>
		private void SetDataHasUpdated() {
			ErrorViewModel.Hide();
			SetDisplayState();
		}
        #endregion
    }
}
