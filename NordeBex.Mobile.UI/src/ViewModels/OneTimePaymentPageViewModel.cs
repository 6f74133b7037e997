/*
 * Shows the one-time payment form as HTML in a web view. The template is loaded once from a
 * bundled resource in the constructor; each navigation fills its placeholders with the payment URL
 * and the account values passed in the navigation parameters.
 */
using Prism.Mvvm;
using Prism.Navigation;
using Xamarin.Forms;
using NordeBex.Mobile.UI.Utils;

namespace NordeBex.Mobile.UI.ViewModels
{
    public class OneTimePaymentPageViewModel : BindableBase, INavigationAware
    {
        /// <summary>
        /// Fills placeholder {0} of the template.
        /// </summary>
        private const string KubraOtpUrl = "https://payments.example/Utility/OneTimeValidate.aspx";

        private HtmlWebViewSource webViewSource;
        public HtmlWebViewSource WebViewSource
        {
            get { return webViewSource; }
            set { SetProperty(ref webViewSource, value); }
        }

        private readonly string baseHtml;

        public OneTimePaymentPageViewModel()
        {
            baseHtml = ResourceManager.GetFileAsString("OneTimePayment.html");
            this.WebViewSource = new HtmlWebViewSource();
        }

        public void OnNavigatedFrom(NavigationParameters parameters)
        {
        }

        /// <summary>
        /// Fills the payment form with the values BillPageViewModel sends; the page posts them to
        /// the payment site.
        /// </summary>
        public void OnNavigatedTo(NavigationParameters parameters)
        {
            // The URL maps to {0} and the four parameters, in order, to {1} through {4}; any
            // literal brace in the template must be doubled or string.Format throws a
            // FormatException.
            WebViewSource.Html = string.Format(baseHtml, KubraOtpUrl, parameters["accountNumber"], parameters["last4Ssn"], parameters["mobileFlag"], parameters["evratoId"]);
        }
    }
}
