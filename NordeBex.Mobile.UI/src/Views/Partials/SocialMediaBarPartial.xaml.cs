/*
 * Xamarin.Forms content view whose layout is defined in XAML compiled at build time.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace NordeBex.Mobile.UI.Views.Partials
{
	[XamlCompilation (XamlCompilationOptions.Compile)]
	public partial class SocialMediaBarPartial : ContentView
	{
		public SocialMediaBarPartial ()
		{
			// Loads the XAML-defined children; named elements stay null until this runs.
			InitializeComponent ();
		}
	}
}
