/*
 * Hands device-level actions to the platform: placing a support call through the messaging
 * plugin's dialer, and opening map directions, Facebook and Twitter addresses through
 * Xamarin.Forms. Each method stands alone and keeps no state.
 */
using Plugin.Messaging;
using System;
using System.Net;
using NordeBex.Mobile.Core.Mediators.Interfaces;
using Xamarin.Forms;

namespace NordeBex.Mobile.Core.Mediators
{
    public class DeviceMediator : IDeviceMediator
    {
        public void MakeSupportPhoneCall()
        {
            var phoneCallTask = CrossMessaging.Current.PhoneDialer;
            // When the dialer reports it cannot place calls, the method returns silently without
            // raising an error.
            if (phoneCallTask.CanMakePhoneCall)
            {
                phoneCallTask.MakePhoneCall("5550100000", "NordeBex");
            }
        }

        public void ShowDirectionsToLocation(string address)
        {
            // The address is URL-encoded so spaces and punctuation survive as a query value. On
            // any platform other than iOS or Android, neither case matches and nothing opens.
            var addressEncoded = WebUtility.UrlEncode(address);
            switch (Device.OS)
            {
                case TargetPlatform.iOS:
                    Device.OpenUri(new Uri($"https://maps.apple.com/?q={addressEncoded}"));
                    break;
                case TargetPlatform.Android:
                    Device.OpenUri(new Uri($"geo:0,0?q={addressEncoded}"));
                    break;
            }
        }

        public void NavigateToFacebook()
        {
            Device.OpenUri(new Uri("https://www.facebook.com/nordebex"));
        }

        public void NavigateToTwitter()
        {
            Device.OpenUri(new Uri("https://twitter.com/examplepowerco"));
        }
    }
}
