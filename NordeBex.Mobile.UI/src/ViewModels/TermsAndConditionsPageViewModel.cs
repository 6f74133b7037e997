/*
 * Shows the bundled terms and conditions HTML in a web view, loaded once when the view model is
 * created.
 */
using Prism.Mvvm;
using Xamarin.Forms;
using NordeBex.Mobile.UI.Utils;

namespace NordeBex.Mobile.UI.ViewModels
{
    public class TermsAndConditionsPageViewModel : BindableBase
    {
        private HtmlWebViewSource webViewSource;
        public HtmlWebViewSource WebViewSource
        {
            get { return webViewSource; }
            set { SetProperty(ref webViewSource, value); }
        }

        public TermsAndConditionsPageViewModel()
        {
            // The source is created first and its Html set afterwards, so the view binds to one
            // object that already carries the content.
            this.WebViewSource = new HtmlWebViewSource();
            WebViewSource.Html = ResourceManager.GetFileAsString("TermsAndConditions.html");
        }
    }
}
