namespace NordeBex.Mobile.UI.Views {
    
    
    public partial class MorePage : global::Xamarin.Forms.ContentPage {
        public MorePage() {
            this.InitializeComponent();
        }
    }
}
