/*
 * Reusable content view whose layout comes entirely from its XAML, compiled at build time.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace NordeBex.Mobile.UI.Views.Partials
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class PaymentLocationPartial : ContentView
	{
		public PaymentLocationPartial()
		{
			// Creates the XAML-declared child controls; named elements are unset until this runs.
			InitializeComponent();
		}
	}
}
