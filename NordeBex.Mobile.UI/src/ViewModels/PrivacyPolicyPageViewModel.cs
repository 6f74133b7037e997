/*
 * Shows the bundled privacy policy HTML in a web view, loaded once when the view model is created.
 */
using Prism.Mvvm;
using NordeBex.Mobile.UI.Utils;
using Xamarin.Forms;

namespace NordeBex.Mobile.UI.ViewModels
{
    public class PrivacyPolicyPageViewModel : BindableBase
    {
        private HtmlWebViewSource webViewSource;
        public HtmlWebViewSource WebViewSource
        {
            get { return webViewSource; }
            set { SetProperty(ref webViewSource, value); }
        }

        public PrivacyPolicyPageViewModel()
        {
            // The source is created first and its Html set afterwards, so the view binds to one
            // object that already carries the content.
            this.WebViewSource = new HtmlWebViewSource();
            WebViewSource.Html = ResourceManager.GetFileAsString("PrivacyPolicy.html");
        }
    }
}
