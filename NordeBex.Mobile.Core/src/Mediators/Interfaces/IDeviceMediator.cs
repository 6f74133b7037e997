/*
 * Contract for device actions: a support call, map directions to an address, and social links.
 */
using NordeBex.Mobile.Core.Models;

namespace NordeBex.Mobile.Core.Mediators.Interfaces
{
    public interface IDeviceMediator
    {
        void MakeSupportPhoneCall();

        void ShowDirectionsToLocation(string address);

        void NavigateToFacebook();

        void NavigateToTwitter();
    }
}
