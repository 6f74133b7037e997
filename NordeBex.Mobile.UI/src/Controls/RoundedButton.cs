using Xamarin.Forms;

namespace NordeBex.Mobile.UI.Controls
{
    /// <summary>
    /// A button the platforms draw with rounded corners.
    /// </summary>
    public class RoundedButton : Button
    {
    }
}
