/*
 * Code-behind for a compiled XAML content page whose layout lives entirely in its markup.
 */
using Prism.Mvvm;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace NordeBex.Mobile.UI.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class LocationsPage : ContentPage
    {
        public LocationsPage()
        {
            // Builds the page's element tree from the compiled XAML.
            InitializeComponent();
        }
    }
}
