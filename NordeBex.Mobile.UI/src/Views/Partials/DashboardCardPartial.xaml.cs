/*
 * Reusable content view that builds its layout from its paired XAML markup.
 */
using Xamarin.Forms;

namespace NordeBex.Mobile.UI.Views.Partials
{	
	public partial class DashboardCardPartial : ContentView
	{
		public DashboardCardPartial ()
		{
			// Loads the XAML-defined children; they don't exist until this runs.
			InitializeComponent ();
		}
	}
}
