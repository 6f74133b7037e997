namespace NordeBex.Mobile.UI.Views {
    
    
    public partial class BillPage : global::Xamarin.Forms.ContentPage {
        public BillPage() {
            InitializeComponent();
        }
    }
}
