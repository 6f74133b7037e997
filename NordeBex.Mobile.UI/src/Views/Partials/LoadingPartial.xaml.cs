/*
 * Code-behind that loads the loading view's layout from XAML.
 */
using Xamarin.Forms;

namespace NordeBex.Mobile.UI.Views.Partials
{
	public partial class LoadingPartial : ContentView
	{
		public LoadingPartial()
		{
			InitializeComponent();
		}
	}
}
