/*
 * Lets the user choose which of their service locations is selected. Each arrival builds a flat
 * list of the current user's locations with the selected one marked active. Choosing an item, seen
 * through this view model's own PropertyChanged, asks the user object to switch locations,
 * publishes ChangeLocationEvent if it did, and goes back; IsBusy blocks re-entry and disables the
 * close command meanwhile.
 */
using Prism.Commands;
using Prism.Events;
using Prism.Mvvm;
using Prism.Navigation;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Threading.Tasks;
using NordeBex.Mobile.UI.Events;
using NordeBex.Mobile.UI.Models;
using NordeBex.Mobile.Core.Mediators.Interfaces;

namespace NordeBex.Mobile.UI.ViewModels
{
    public class MyAccountsPageViewModel : BindableBase, INavigationAware
    {
        #region properties
		public DelegateCommand CloseCommand { get; set; }

        /// <summary>
        /// Rebuilt on every arrival, so it shows the user's locations as they are at that time.
        /// </summary>
        public List<SimpleServiceLocation> ListViewItems
        {
            get { return listViewItems; }
            set { SetProperty(ref listViewItems, value); }
        }
        public SimpleServiceLocation SelectedListViewItem
        {
            get { return selectedListViewItem; }
            set { SetProperty(ref selectedListViewItem, value); }
        }
		public bool IsBusy
		{
			get { return isBusy; }
			set { SetProperty(ref isBusy, value); }
		}

		private List<SimpleServiceLocation> listViewItems;
		private SimpleServiceLocation selectedListViewItem;
		private bool isBusy;

		protected IEventAggregator eventAggregator;
		protected INavigationService navigationService;
		protected IAccountMediator accountMediator;
        #endregion

        #region constructor
        public MyAccountsPageViewModel (IEventAggregator eventAggregator, INavigationService navigationService, IAccountMediator accountMediator)
        {
			this.eventAggregator = eventAggregator;
			this.navigationService = navigationService;
			this.accountMediator = accountMediator;

            CloseCommand = DelegateCommand.FromAsyncHandler(Close, CanClose)
                .ObservesProperty(() => IsBusy);

            // Listening to its own property changes lets a list selection bound to
            // SelectedListViewItem start the location switch.
            PropertyChanged += HandlePropertyChanged;
		}
        #endregion

        #region navigation
        public void OnNavigatedFrom(NavigationParameters parameters)
        {
        }

        public void OnNavigatedTo(NavigationParameters parameters)
        {
            var simpleAccounts = accountMediator.CurrentUser.Locations.Select(x => new SimpleServiceLocation
            {
                AccountNumber = x.AccountNumber,
                Address = x.Address,
                IsActive = x == accountMediator.CurrentUser.SelectedLocation
            });
            ListViewItems = simpleAccounts.ToList();
        }
        #endregion

        #region events
        /// <summary>
        /// The IsBusy guard ignores further selections while one is being applied; setting IsBusy
        /// raises this handler as well, but that property name does not match.
        /// </summary>
        async void HandlePropertyChanged(object sender, PropertyChangedEventArgs e)
		{
			if(e.PropertyName == "SelectedListViewItem" && !IsBusy)
			{
				IsBusy = true;
				var accountNumber = SelectedListViewItem.AccountNumber;
				// ChangeSelectedLocation reports whether the selection changed, so choosing the
				// already active location goes back without publishing.
				var accountChanged = accountMediator.CurrentUser.ChangeSelectedLocation(accountNumber);
				if (accountChanged)
				{
					eventAggregator.GetEvent<ChangeLocationEvent>().Publish();
				}
				await Close();
				IsBusy = false;
			}
		}
        #endregion

        #region close
        private bool CanClose()
		{
            return (!IsBusy);
		}

		private async Task Close()
		{
			await this.navigationService.GoBackAsync(null, true, true);
        }
        #endregion
    }
}
