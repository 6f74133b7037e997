/*
 * Code-behind that only loads the page's XAML layout.
 */
using Xamarin.Forms;

namespace NordeBex.Mobile.UI.Views {
    public partial class MorePage : ContentPage {
        public MorePage() {
            InitializeComponent();
        }
    }
}
