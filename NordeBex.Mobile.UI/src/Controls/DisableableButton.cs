using Xamarin.Forms;

namespace NordeBex.Mobile.UI.Controls
{
    /// <summary>
    /// A button the platforms draw dimmed, image included, while its command cannot execute.
    /// </summary>
    public class DisableableButton : Button
    {
    }
}
