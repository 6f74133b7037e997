/*
 * Code-behind adds no logic; InitializeComponent loads the page's XAML markup.
 */
using Xamarin.Forms;

namespace NordeBex.Mobile.UI.Views
{
	public partial class OneTimePaymentPage : ContentPage
	{
        public OneTimePaymentPage ()
		{
			InitializeComponent ();
		}
	}
}
