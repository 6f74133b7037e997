/*
 * Code-behind that only loads this page's XAML layout.
 */
using Xamarin.Forms;

namespace NordeBex.Mobile.UI.Views
{
    public partial class MyAccountsPage : ContentPage
    {
        public MyAccountsPage()
        {
            InitializeComponent();
        }
    }
}
