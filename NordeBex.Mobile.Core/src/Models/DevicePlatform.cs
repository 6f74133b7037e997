/*
 * Platform sent with a device registration; Unknown stops registration before any API call.
 */
namespace NordeBex.Mobile.Core.Models
{
    public enum DevicePlatform
    {
        Unknown = 1,
        iOS = 2,
        Android = 3
    }
}
