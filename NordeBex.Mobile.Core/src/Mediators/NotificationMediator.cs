/*
 * Registers the device for push notifications through the server API. SetDeviceHandle saves the
 * platform handle in settings and then runs RegisterForNotifications, which continues only when
 * the device is logged in, a handle is stored and the platform is iOS or Android.
 * GetRegistrationId creates a server registration on first use and caches its id in settings, and
 * UpdateRegistration then PUTs the handle and platform to that id. If the server answers Gone, the
 * cached id is dropped, a fresh one is requested and the update is retried once.
 */
using NordeBex.Mobile.Core.Mediators.Interfaces;
using NordeBex.Mobile.Core.Models;
using Newtonsoft.Json.Linq;
using Prism.Events;
using Plugin.Settings;
using System;
using System.Net.Http;
using System.Threading.Tasks;
using Xamarin.Forms;

namespace NordeBex.Mobile.Core.Mediators
{
    public class NotificationMediator : BaseMediator, INotificationMediator
    {
        /// <summary>
        /// Keys under which the device handle and the server registration id are kept in
        /// CrossSettings.
        /// </summary>
        const string DeviceHandleStorageKey = "NotificationDeviceHandle";
        const string RegistrationIdStorageKey = "NotificationHubRegistrationId";

        public NotificationMediator(IEventAggregator eventAggregator) : base(eventAggregator)
        {
        }

        public async Task SetDeviceHandle(string handle)
        {
            // The handle is saved before registering, so a later call can still use it when this
            // one returns early because the device is not logged in.
            CrossSettings.Current.AddOrUpdateValue(DeviceHandleStorageKey, handle);

            await RegisterForNotifications();
        }

        public async Task RegisterForNotifications()
        {
            if (!IsDeviceLoggedIn())
            {
                return;
            }

            var deviceRegistration = new DeviceRegistration
            {
                Handle = CrossSettings.Current.GetValueOrDefault<string>(DeviceHandleStorageKey)
            };

            switch (Device.OS)
            {
                case TargetPlatform.iOS:
                    deviceRegistration.Platform = DevicePlatform.iOS;
                    break;
                case TargetPlatform.Android:
                    deviceRegistration.Platform = DevicePlatform.Android;
                    break;
                default:
                    deviceRegistration.Platform = DevicePlatform.Unknown;
                    break;
            }

            if (string.IsNullOrWhiteSpace(deviceRegistration.Handle) || deviceRegistration.Platform == DevicePlatform.Unknown)
            {
                return;
            }

            var registrationId = await GetRegistrationId();
            if (string.IsNullOrWhiteSpace(registrationId))
            {
                return;
            }

            var updateResponse = await UpdateRegistration(registrationId, deviceRegistration);
            // Gone means the cached id is no longer valid on the server; any other result,
            // including Error or Unauthorized, is left without a retry.
            if (updateResponse.Result == ApiResult.Gone)
            {
                CrossSettings.Current.Remove(RegistrationIdStorageKey);

                registrationId = await GetRegistrationId();
                if (string.IsNullOrWhiteSpace(registrationId))
                {
                    return;
                }

                await UpdateRegistration(registrationId, deviceRegistration);
            }
        }

        async Task<string> GetRegistrationId()
        {
            // A POST runs only when no id is cached. A failed POST stores nothing, so the read
            // below returns the default, which callers treat as blank and stop.
            if (!CrossSettings.Current.Contains(RegistrationIdStorageKey))
            {
                var response = await CallApi<string>("NotificationRegistration", HttpMethod.Post);
                if (response.Result == ApiResult.Success)
                {
                    CrossSettings.Current.AddOrUpdateValue(RegistrationIdStorageKey, response.Data);
                }
            }

            return CrossSettings.Current.GetValueOrDefault<string>(RegistrationIdStorageKey);
        }

        async Task<ApiResponse> UpdateRegistration(string registrationId, DeviceRegistration deviceRegistration)
        {
            return await CallApi($"NotificationRegistration/{registrationId}", HttpMethod.Put, deviceRegistration);
        }
    }
}
