/*
 * Xamarin.Forms page code-behind whose constructor only builds the XAML-declared layout.
 */
using Xamarin.Forms;

namespace NordeBex.Mobile.UI.Views {
	public partial class LoadingPage : ContentPage {
        public LoadingPage () {
			InitializeComponent ();
		}
	}
}
