/*
 * Pairs a device platform with a handle string.
 */
namespace NordeBex.Mobile.Core.Models
{
    public class DeviceRegistration
    {
        public DevicePlatform Platform { get; set; }
        public string Handle { get; set; }
    }
}
