/*
 * Code-behind for the sign-in page that only loads its XAML layout.
 */
using Xamarin.Forms;

namespace NordeBex.Mobile.UI.Views
{
    public partial class LoginPage : ContentPage
    {
        public LoginPage()
        {
            InitializeComponent();
        }
    }
}
