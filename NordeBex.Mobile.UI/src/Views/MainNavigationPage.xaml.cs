/*
 * Code-behind for a compiled XAML page derived from BindableTabbedPage; the constructor only loads
 * the markup.
 */
using NordeBex.Mobile.UI.Controls;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace NordeBex.Mobile.UI.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class MainNavigationPage : BindableTabbedPage
    {

        public MainNavigationPage()
        {
            // Creates the elements declared in the compiled XAML, so the page is populated once
            // constructed.
            InitializeComponent();
        }
    }
}
