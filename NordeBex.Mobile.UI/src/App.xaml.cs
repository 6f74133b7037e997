/*
 * Bootstraps the Prism application on a Unity container. Prism calls RegisterTypes during startup,
 * before OnInitialized, so the page and mediator registrations and the global service locator are
 * in place when the app navigates to its first page. RegisterPushNotifications uses that locator
 * to pass a device handle to the notification mediator.
 */
using System;

using Prism.Unity;
using Unity;
using CommonServiceLocator;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

using NordeBex.Mobile.Core.Mediators;
using NordeBex.Mobile.Core.Mediators.Interfaces;

using NordeBex.Mobile.UI.Views;

namespace NordeBex.Mobile.UI
{
  [XamlCompilation(XamlCompilationOptions.Compile)]
  public partial class App : PrismApplication
  {
    public App() : base()
    {
    }

    protected override async void OnInitialized()
    {
      // Loads the XAML-defined resources before any page is built, so it has to come before the
      // navigation below.
      InitializeComponent();

      try
      {
        await NavigationService.NavigateAsync("MainNavigationPage");
      }
      catch (Exception)
      {
      } 
    }

    protected override void RegisterTypes()
    {

      // Wraps the same Unity container, so code without constructor injection, such as
      // RegisterPushNotifications, can resolve the registered services.
      ServiceLocator.SetLocatorProvider(() => new UnityServiceLocator(this.Container));

      //Register any types that will be returned via navigation
      this.Container.RegisterTypeForNavigation<NavigationPage>();
      // Each registration lets the navigation service resolve a page by its class name, as the
      // "MainNavigationPage" string in OnInitialized does.
      this.Container.RegisterTypeForNavigation<MainNavigationPage>();
      this.Container.RegisterTypeForNavigation<LoadingPage>();
			this.Container.RegisterTypeForNavigation<LoginPage>();
			this.Container.RegisterTypeForNavigation<DashboardPage>();
			this.Container.RegisterTypeForNavigation<LocationsPage>();
      this.Container.RegisterTypeForNavigation<OutagesPage>();
      this.Container.RegisterTypeForNavigation<BillPage>();
			this.Container.RegisterTypeForNavigation<OneTimePaymentPage>();
			this.Container.RegisterTypeForNavigation<MorePage>();
			this.Container.RegisterTypeForNavigation<WebPage>();
			this.Container.RegisterTypeForNavigation<MyAccountsPage>();
      this.Container.RegisterTypeForNavigation<TermsAndConditionsPage>();
      this.Container.RegisterTypeForNavigation<PrivacyPolicyPage>();

			//Register any services we provide
			this.Container.RegisterType<IAccountMediator, AccountMediator>();
			this.Container.RegisterType<IOutageMediator, OutageMediator>();
			this.Container.RegisterType<IPaymentLocationMediator, PaymentLocationMediator>();
			this.Container.RegisterType<IBillMediator, BillMediator>();
			this.Container.RegisterType<IDeviceMediator, DeviceMediator>();
			this.Container.RegisterType<INotificationMediator, NotificationMediator>();
    }

    public void RegisterPushNotifications(string handle)
    {
      // Under that default, each call passes the handle to a newly resolved notification mediator.
      ServiceLocator.Current.GetInstance<INotificationMediator>().SetDeviceHandle(handle);
    }
  }
}
