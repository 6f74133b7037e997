/*
 * Coordinates the tabs of the main tabbed page. Each change of SelectedTab tells the view model of
 * the tab being left and then the view model of the tab being entered. Other view models can
 * switch tabs through TabNavigationEvent. ApiLogoutEvent is re-published as LoginEvent false, and
 * a logout pops the Bill tab back to its root. On arrival, a device that is logged in while the
 * account is not is sent to the loading page to fetch user data; otherwise Android runs a timed
 * tab sequence.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Threading.Tasks;
using NordeBex.Mobile.Core.Events;
using NordeBex.Mobile.Core.Mediators.Interfaces;
using NordeBex.Mobile.UI.Controls;
using NordeBex.Mobile.UI.Events;
using NordeBex.Mobile.UI.Utils;
using NordeBex.Mobile.UI.ViewModels.Interfaces;
using Prism.Events;
using Prism.Mvvm;
using Prism.Navigation;
using Xamarin.Forms;

namespace NordeBex.Mobile.UI.ViewModels
{
    public class MainNavigationPageViewModel : BindableBase, INavigationAware
    {
        private IList<Page> tabList;
        private Page previousSelectedTab;
        private Page selectedTab;

        private readonly IEventAggregator eventAggregator;
        private readonly INavigationService navigationService;
        private readonly IAccountMediator accountMediator;

        public IList<Page> TabList
        {
            get { return tabList; }
            set { SetProperty(ref tabList, value); }
        }

        public Page SelectedTab
        {
            get { return selectedTab; }
            set { SetProperty(ref selectedTab, value); }
        }

        public MainNavigationPageViewModel(IEventAggregator eventAggregator, INavigationService navigationService,
            IAccountMediator accountMediator)
        {
            this.eventAggregator = eventAggregator;
            this.navigationService = navigationService;
            this.accountMediator = accountMediator;

            // The view model listens to its own PropertyChanged, so every write to SelectedTab
            // goes through the same from/to notifications, whether it comes from the bound view or
            // from code here.
            this.PropertyChanged += HandlePropertyChanged;

            eventAggregator.GetEvent<TabNavigationEvent>().Subscribe(HandleTabNavigation);
            eventAggregator.GetEvent<ApiLogoutEvent>().Subscribe(HandleApiLogout);
            eventAggregator.GetEvent<LoginEvent>().Subscribe(HandleLoginLogout);
        }

        public void OnNavigatedFrom(NavigationParameters parameters)
        {
        }

        public async void OnNavigatedTo(NavigationParameters parameters)
        {
            // The loading page is pushed modally and without animation, with getUserData set to
            // true. The Android sequence runs only when this branch is not taken.
            if (accountMediator.IsDeviceLoggedIn() && !accountMediator.IsLoggedIn())
            {
                NavigationParameters navParams = new NavigationParameters();
                navParams["getUserData"] = true;

                await navigationService.NavigateAsync("LoadingPage", navParams, true, false);
            }
            else if (Device.OS == TargetPlatform.Android)
            {
                await FixAndroidModalMapIssue();
            }
        }

        private void HandlePropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // SetProperty raises PropertyChanged only when the value differs, so picking the
            // already selected tab notifies nobody. On the first change previousSelectedTab is
            // null, and only the new tab is told.
            if (e.PropertyName == "SelectedTab")
            {
                ITabNavigationAware previousTabNavigationAwareViewModel =
                    GetTabNavigationAwareViewModel(previousSelectedTab);

                if (previousTabNavigationAwareViewModel != null)
                {
                    previousTabNavigationAwareViewModel.OnTabNavigatedFrom();
                }

                ITabNavigationAware tabNavigationAwareViewModel = GetTabNavigationAwareViewModel(SelectedTab);

                if (tabNavigationAwareViewModel != null)
                {
                    tabNavigationAwareViewModel.OnTabNavigatedTo();
                }

                // This is stored after both calls so that the next change can tell this tab it is
                // being left.
                previousSelectedTab = SelectedTab;
            }
        }

        private void HandleTabNavigation(TabNavigationEventArgs navEvent)
        {
            if (TabList != null && TabList.Count > 0)
            {
                // Single needs exactly one tab with the event's identity. None, or more than one,
                // throws.
                SelectedTab = TabList.Single(x => BindableTabbedPage.GetTabIdentity(x) == navEvent.TabIdentity);

                if (navEvent.ResetNavigation)
                {
                    NavigationPage navigationPage = SelectedTab as NavigationPage;

                    if (navigationPage != null)
                    {
                        navigationPage.Navigation.PopToRootAsync(false);
                    }
                }
            }
        }

        private void HandleApiLogout()
        {
            eventAggregator.GetEvent<LoginEvent>().Publish(false);
        }

        private void HandleLoginLogout(bool loggedIn)
        {
            if (!loggedIn)
            {
                NavigationPage billNavigationPage =
                    (from x in TabList where BindableTabbedPage.GetTabIdentity(x) == "Bill" select x as NavigationPage).
                        FirstOrDefault();

                if (billNavigationPage != null)
                {
                    billNavigationPage.Navigation.PopToRootAsync(false);
                }
            }
        }

        /// <summary>
        /// For a NavigationPage, the view model is taken from the page on top of its stack, so the
        /// page visible inside the tab gets the calls. A null page, or a binding context that does
        /// not implement ITabNavigationAware, gives null.
        /// </summary>
        private ITabNavigationAware GetTabNavigationAwareViewModel(Page page)
        {
            NavigationPage navigationPage = page as NavigationPage;

            if (navigationPage != null)
            {
                page = navigationPage.CurrentPage;
            }

            return page?.BindingContext as ITabNavigationAware;
        }

        /// <summary>
        /// Pushes the loading page modally, then chains three one-shot 500 ms timers. About 500 ms
        /// in it selects Outages, about 1000 ms in it selects Dashboard, and about 1500 ms in it
        /// pops the modal page with animation. Each callback returns false so its timer fires once,
        /// and each timer starts only when the one before it fires. TabList must hold exactly one
        /// tab for each of the two identities.
        /// </summary>
        private async Task FixAndroidModalMapIssue()
        {
            await navigationService.NavigateAsync("LoadingPage", null, true, false);

            Device.StartTimer(TimeSpan.FromMilliseconds(500), () =>
            {
                SelectedTab = TabList.Single(x => BindableTabbedPage.GetTabIdentity(x) == "Outages");
                
                Device.StartTimer(TimeSpan.FromMilliseconds(500), () =>
                {
                    SelectedTab = TabList.Single(x => BindableTabbedPage.GetTabIdentity(x) == "Dashboard");

                    Device.StartTimer(TimeSpan.FromMilliseconds(500), () =>
                    {
                        navigationService.GoBackAsync(null, true, true);
                        
                        return false;
                    });

                    return false;
                });

                return false;
            });
        }
    }
}
