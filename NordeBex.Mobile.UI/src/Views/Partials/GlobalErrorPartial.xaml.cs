/*
 * Code-behind that loads the global error view's layout from XAML.
 */
using Xamarin.Forms;

namespace NordeBex.Mobile.UI.Views.Partials
{
	public partial class GlobalErrorPartial : ContentView
	{
		public GlobalErrorPartial()
		{
			InitializeComponent();
		}
	}
}
