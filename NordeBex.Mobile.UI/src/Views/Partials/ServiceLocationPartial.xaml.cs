/*
 * Code-behind for a reusable Xamarin.Forms view whose content is defined in XAML.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace NordeBex.Mobile.UI.Views.Partials
{
	public partial class ServiceLocationPartial : ContentView
	{
		public ServiceLocationPartial ()
		{
			// Builds the XAML-declared children; they don't exist until this runs.
			InitializeComponent ();
		}
	}
}
