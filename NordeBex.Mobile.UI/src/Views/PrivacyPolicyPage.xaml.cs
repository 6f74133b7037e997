/*
 * Page behaviour and content come solely from XAML, loaded during construction.
 */
using Xamarin.Forms;

namespace NordeBex.Mobile.UI.Views {
	public partial class PrivacyPolicyPage : ContentPage {
        public PrivacyPolicyPage () {
			InitializeComponent ();
		}
	}
}
