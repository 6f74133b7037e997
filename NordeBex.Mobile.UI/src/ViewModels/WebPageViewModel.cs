/*
 * Holds the title and address for a web page. OnNavigatedTo copies the optional "title" and "url"
 * navigation parameters, and a missing key keeps the previous value.
 */
using Prism.Commands;
using Prism.Mvvm;
using Prism.Navigation;

namespace NordeBex.Mobile.UI.ViewModels
{
    public class WebPageViewModel : BindableBase, INavigationAware
    {
        private string url;
        private string title;

        public DelegateCommand ReloadCommand { get; set; }

        public string Url
        {
            get { return url; }
            set { SetProperty(ref url, value); }
        }

        public string Title
        {
            get { return title; }
            set { SetProperty(ref title, value); }
        }

        public WebPageViewModel()
        {
            ReloadCommand = new DelegateCommand(Reload);
        }

        public void OnNavigatedFrom(NavigationParameters parameters)
        {
        }

        public void OnNavigatedTo(NavigationParameters parameters)
        {
            if (parameters.ContainsKey("title"))
            {
                Title = (string) parameters["title"];
            }

            if (parameters.ContainsKey("url"))
            {
                Url = (string) parameters["url"];
            }
        }

        private void Reload()
        {
            // SetProperty ignores an equal value, so assigning the same Url again would raise
            // nothing. Passing through the empty string raises PropertyChanged twice, "a" to "" to
            // "a", so a binding on Url sees the address change and change back.
            string uri = Url;

            Url = string.Empty;
            Url = uri;
        }
    }
}
