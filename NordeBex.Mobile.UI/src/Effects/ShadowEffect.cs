using Xamarin.Forms;

namespace NordeBex.Mobile.UI.Effects
{
    /// <summary>
    /// A drop shadow; each platform registers the effect that draws it.
    /// </summary>
    public class ShadowEffect : RoutingEffect
    {
        public ShadowEffect() : base("NordeBex.ShadowEffect")
        {
        }
    }
}
