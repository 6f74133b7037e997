/*
 * A Xamarin.Forms content view with no behavior beyond loading its declared layout.
 */
using Xamarin.Forms;

namespace NordeBex.Mobile.UI.Views.Partials
{
	public partial class LoggedOutBillCardPartial : ContentView
	{
		public LoggedOutBillCardPartial()
		{
			InitializeComponent();
		}
	}
}
