using Xamarin.Forms;

namespace NordeBex.Mobile.UI.Views {
    public partial class BillPage : ContentPage {
        /// <summary>
        /// Loads BillPage.xaml; its named elements stay null until this runs.
        /// </summary>
        public BillPage() {
            InitializeComponent();
        }
    }
}
