/*
 * Xamarin.Forms page whose Url bindable property tracks the Url member of its BindingContext.
 */
using Xamarin.Forms;

namespace NordeBex.Mobile.UI.Views
{
    public partial class WebPage : ContentPage
    {
        public string Url
        {
            get { return (string)GetValue(UrlProperty); }
            set { SetValue(UrlProperty, value); }
        }

        public WebPage()
        {
            InitializeComponent();
            SetBinding(UrlProperty, new Binding("Url"));
        }

        /// <summary>
        /// TwoWay mode lets a value set on the page flow back to the bound context; Url is null
        /// until bound.
        /// </summary>
        public static BindableProperty UrlProperty = BindableProperty.Create(nameof(Url), typeof(string), typeof(WebPage), null, BindingMode.TwoWay);
   }
}
