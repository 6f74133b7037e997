/*
 * Drives the login page: it collects an account number and the last four digits of an SSN and
 * enables login only when both are non-blank, both validity flags are true, and no request is
 * running. On login, non-digits are stripped and the mediator is called. A true result publishes
 * LoginEvent(true), closes the page, then registers for notifications. A false or null result
 * shows a different alert for each. IsBusy gates both closing and logging in while a request is in
 * flight.
 */
using NordeBex.Mobile.Core.Mediators.Interfaces;
using NordeBex.Mobile.UI.Events;
using Prism.Commands;
using Prism.Events;
using Prism.Mvvm;
using Prism.Navigation;
using Prism.Services;
using System.Text.RegularExpressions;
using System.Threading.Tasks;

namespace NordeBex.Mobile.UI.ViewModels
{
	public class LoginPageViewModel : BindableBase
	{
		#region Commands
		public DelegateCommand CloseCommand { get; set; }

		public DelegateCommand LoginCommand { get; set; }

		public DelegateCommand PhoneDialerCommand { get; set; }

		public DelegateCommand TermsAndConditionsCommand { get; set; }

		public DelegateCommand PrivacyPolicyCommand { get; set; }
		#endregion

		#region Properties
		private string accountNumber;
		public string AccountNumber
		{
			get { return accountNumber; }
			set { SetProperty(ref accountNumber, value); }
		}

		private string ssnLast4;
		public string SsnLast4
		{
			get { return ssnLast4; }
			set { SetProperty(ref ssnLast4, value); }
		}

		private bool accountNumberIsValid;
		public bool AccountNumberIsValid
		{
			get { return accountNumberIsValid; }
			set { SetProperty(ref accountNumberIsValid, value); }
		}

		private bool ssnLast4IsValid;
		public bool SsnLast4IsValid
		{
			get { return ssnLast4IsValid; }
			set { SetProperty(ref ssnLast4IsValid, value); }
		}

		private bool isBusy;
		public bool IsBusy
		{
			get { return isBusy; }
			set { SetProperty(ref isBusy, value); }
		}
		#endregion

		#region private fields
		private readonly INavigationService navigationService;
		private readonly IPageDialogService pageDialogService;
		private readonly IEventAggregator eventAggregator;
		private readonly IAccountMediator accountMediator;
		private readonly INotificationMediator notificationMediator;
		#endregion

		public LoginPageViewModel(
			INavigationService navigationService,
			IPageDialogService pageDialogService,
			IEventAggregator eventAggregator,
			IAccountMediator accountMediator,
			IDeviceMediator deviceMediator,
			INotificationMediator notificationMediator)
		{
			this.navigationService = navigationService;
			this.pageDialogService = pageDialogService;
			this.eventAggregator = eventAggregator;
			this.accountMediator = accountMediator;
			this.notificationMediator = notificationMediator;

			// Closing is disabled while busy, so the page cannot be dismissed in the middle of a
			// login call.
			CloseCommand = DelegateCommand.FromAsyncHandler(Close, CanClose).ObservesProperty(() => IsBusy);
			// Each property read by CanLogin is observed, so the login button updates as the user
			// types and as the validity flags change.
			LoginCommand = DelegateCommand.FromAsyncHandler(Login, CanLogin)
				                           .ObservesProperty(() => AccountNumber)
				                           .ObservesProperty(() => SsnLast4)
				                           .ObservesProperty(() => AccountNumberIsValid)
				                           .ObservesProperty(() => SsnLast4IsValid)
				                           .ObservesProperty(() => IsBusy);
			PhoneDialerCommand = new DelegateCommand(deviceMediator.MakeSupportPhoneCall);
			TermsAndConditionsCommand = new DelegateCommand(
				() => navigationService.NavigateAsync("TermsAndConditionsPage", null, null, true)
			);
			PrivacyPolicyCommand = new DelegateCommand(
				() => navigationService.NavigateAsync("PrivacyPolicyPage", null, null, true)
			);
		}

		private bool CanClose()
		{
			// This reads the backing field, which holds the same value as IsBusy.
			return !isBusy;
		}

		private async Task Close()
		{
			await navigationService.GoBackAsync(null, true, true);
		}

		private bool CanLogin()
		{
			return (
				!string.IsNullOrWhiteSpace(AccountNumber)
				&& !string.IsNullOrWhiteSpace(SsnLast4)
				&& AccountNumberIsValid
				&& SsnLast4IsValid
				&& !isBusy
			);
		}

		private async Task Login()
		{
			IsBusy = true;

			// The pattern \D removes every non-digit, so "12-345 6" becomes "123456" and
			// separators never reach the mediator. CanLogin guarantees both inputs are non-blank
			// before this runs.
			var accountNumber = Regex.Replace(AccountNumber, @"\D", string.Empty);
			var ssnLast4 = Regex.Replace(SsnLast4, @"\D", string.Empty);
			var result = await accountMediator.LoginAsync(accountNumber, ssnLast4);

			// The nullable result means true for success, false for no matching account, and null
			// for a failure to complete the attempt.
			if (result == true) {
				eventAggregator.GetEvent<LoginEvent>().Publish(true);
				// The page closes before notification registration is awaited, so the user leaves
				// the login page first.
				await Close();
				await notificationMediator.RegisterForNotifications();
			} else if (result == false) {
				await pageDialogService.DisplayAlertAsync("Login", "Cannot find account matching credentials entered, please try again.", "OK");
			} else {
				await pageDialogService.DisplayAlertAsync("Login Error", "There was a problem trying to log you in, please try again later.", "OK");
			}

			// Clearing busy re-enables Close and Login through their observed properties after any
			// of the three outcomes.
			IsBusy = false;
		}
	}
}
