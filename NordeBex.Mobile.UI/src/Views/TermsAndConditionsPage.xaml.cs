/*
 * Constructor only calls InitializeComponent, building the controls defined in XAML.
 */
using Xamarin.Forms;

namespace NordeBex.Mobile.UI.Views {
	public partial class TermsAndConditionsPage : ContentPage {
        public TermsAndConditionsPage ()
		{
			InitializeComponent ();
		}
	}
}
