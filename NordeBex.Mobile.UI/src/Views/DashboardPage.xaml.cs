/*
 * Builds the dashboard page from its XAML-declared layout.
 */
using Xamarin.Forms;

namespace NordeBex.Mobile.UI.Views
{
    public partial class DashboardPage : ContentPage
    {
        public DashboardPage()
        {
            // Named XAML elements stay null until this call completes.
            InitializeComponent();
        }
    }
}
