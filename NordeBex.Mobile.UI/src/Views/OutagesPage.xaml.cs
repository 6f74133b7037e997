/*
 * Xamarin.Forms page whose constructor only builds its XAML-declared layout.
 */
using Xamarin.Forms;

namespace NordeBex.Mobile.UI.Views
{
    public partial class OutagesPage : ContentPage
    {
        public OutagesPage()
        {
            InitializeComponent();
        }
    }
}
