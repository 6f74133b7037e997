/*
 * Binds three links: the Facebook and Twitter commands hand off to the device mediator, while the
 * outage center command opens the in-app WebPage with a fixed title and address passed as
 * navigation parameters.
 */
using Prism.Commands;
using Prism.Mvvm;
using NordeBex.Mobile.Core.Mediators.Interfaces;
using Prism.Navigation;

namespace NordeBex.Mobile.UI.ViewModels.Partials
{
    public class SocialMediaBarPartialViewModel : BindableBase
    {
        public DelegateCommand FacebookCommand { get; set; }
        public DelegateCommand TwitterCommand { get; set; }
        public DelegateCommand OutageCenterCommand { get; set; }

        public SocialMediaBarPartialViewModel(INavigationService navigationService, IDeviceMediator deviceMediator)
        {
            this.FacebookCommand = new DelegateCommand(deviceMediator.NavigateToFacebook);
            this.TwitterCommand = new DelegateCommand(deviceMediator.NavigateToTwitter);

            OutageCenterCommand = new DelegateCommand(() =>
            {
                // A fresh parameter set is built on every execution, so each navigation carries
                // only these two entries.
                var parameters = new NavigationParameters();
                parameters.Add("title", "Outage Center");
                parameters.Add("url", "https://www.utility-provider.example/outages/");

                navigationService.NavigateAsync("WebPage", parameters);
            });
        }
    }
}
