using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;
using NordeBex.Mobile.Core.Events;
using NordeBex.Mobile.Core.Mediators.Interfaces;
using NordeBex.Mobile.Core.Models;
using Microsoft.WindowsAzure.MobileServices;
using Plugin.SecureStorage;
using Plugin.Settings;
using Prism.Events;

namespace NordeBex.Mobile.Core.Mediators
{
    /// <summary>
    /// Each mediator has its own client, but the user, refresh time and lock are static, so all
    /// mediators share one session view.
    /// </summary>
    public abstract class BaseMediator : IBaseMediator
    {
        private static readonly string ClientApiUrl = Environment.GetEnvironmentVariable("NORDEBEX_API_URL") ?? "https://utility-mobile-api.example/";
        /// <summary>
        /// Caps refreshes at one every five seconds; the counter only resets on success, so
        /// failures can be retried at once.
        /// </summary>
        private const int UserDataUpdateDelay = 5; // Number of seconds to wait between service API calls for user data.
        private const string TestStorageKey = "TestingSecureStorage";
        private const string AccountNumberStorageKey = "AccountNumber";
        private const string SessionTokenStorageKey = "SessionToken";

        private readonly bool useSecureStorage;
        private readonly IMobileServiceClient serviceClient;
        private readonly IEventAggregator eventAggregator;

        private static User currentUser;
        public User CurrentUser { get { return currentUser; } }
        private static DateTime lastUserDataUpdate;
        private static SemaphoreSlim userDataMutex = new SemaphoreSlim(1, 1);
        private bool canRefreshUserData { get { return (DateTime.UtcNow - lastUserDataUpdate).TotalSeconds > UserDataUpdateDelay; } }

        #region Base Class Setup and User Data Methods
        protected BaseMediator(IEventAggregator eventAggregator)
        {
            // Writing a probe value decides once per instance between secure storage and plain
            // settings; both paths must use the same store for login, logout and checks.
            useSecureStorage = CrossSecureStorage.Current.SetValue(TestStorageKey, TestStorageKey); // If secure storage is not available (in testing) it will just return false.
            serviceClient = new MobileServiceClient(ClientApiUrl);
            this.eventAggregator = eventAggregator;
        }

        /// <summary>
        /// Refreshes the local user data from the API when the user is logged in and the refresh interval has passed.
        /// </summary>
        /// <returns>True if local data was refreshed, null if the API call failed with an error, otherwise false.</returns>
        public async Task<bool?> RefreshUserData()
        {
            bool? userDataRefreshed = false;
            // Serializes refreshes so two callers cannot both pass the interval check and
            // overwrite currentUser.
            await userDataMutex.WaitAsync();
            try
            {
                // We're checking for login here because we can't guarantee the behavior for the next code if it were executed when the user isn't logged in.
                // Plus, no reason to call the API if the user isn't logged in, since this just updates the cached user data.
                if (IsDeviceLoggedIn())
                {
                    // We don't always want to make the API call every time this method is called, so we will only refresh the data every now and then.
                    if (canRefreshUserData)
                    {
                        var response = await CallApi<User>("user", HttpMethod.Get);
                        if (response.Result == ApiResult.Success)
                        {
                            var userData = response.Data;
                            bool hasLocations = userData != null && userData.Locations != null && userData.Locations.Count > 0;
                            // Re-checked after the await, since a 401 here or a logout during the
                            // call may have cleared the session; data with no locations is dropped
                            // because InitializeUser calls First() on the list.
                            if (IsDeviceLoggedIn() && hasLocations)
                            {
                                // Merges with the previous user so outage report times and the
                                // chosen location survive the refresh.
                                currentUser = InitializeUser(userData, currentUser);
                                lastUserDataUpdate = DateTime.UtcNow;
                                userDataRefreshed = true;
                            }
                        }
                        else if (response.Result == ApiResult.Error)
                        {
                            // Unauthorized and Gone leave the result false; only other failures
                            // give null.
                            userDataRefreshed = null;
                        }
                    }
                }
            }
            finally
            {
                userDataMutex.Release();
            }
            return userDataRefreshed;
        }

        // Checks to see if the user is logged in based on existing user data.
        public bool IsLoggedIn()
        {
            // The device can hold a session while currentUser is still null, for example after a
            // restart before a refresh.
            return IsDeviceLoggedIn() && CurrentUser != null;
        }

        // Checks to see if the user is logged in based on the existence of the account number and session token.
        public bool IsDeviceLoggedIn()
        {
            bool DeviceIsLoggedIn = false;
            if (useSecureStorage)
            {
                DeviceIsLoggedIn = CrossSecureStorage.Current.HasKey(AccountNumberStorageKey) && CrossSecureStorage.Current.HasKey(SessionTokenStorageKey);
            }
            else
            {
                DeviceIsLoggedIn = CrossSettings.Current.Contains(AccountNumberStorageKey) && CrossSettings.Current.Contains(SessionTokenStorageKey);
            }
            return DeviceIsLoggedIn;
        }

        protected bool DeviceLogin(AuthResult authResult)
        {
            bool DeviceLoginSuccessful = false;
            if (useSecureStorage)
            {
                // The && stops at the first failed write, so the account number can be stored
                // without a token; IsDeviceLoggedIn needs both keys.
                DeviceLoginSuccessful = CrossSecureStorage.Current.SetValue(AccountNumberStorageKey, authResult.User.AccountNumber) && CrossSecureStorage.Current.SetValue(SessionTokenStorageKey, authResult.Token);
            }
            else
            {
                DeviceLoginSuccessful = CrossSettings.Current.AddOrUpdateValue(AccountNumberStorageKey, authResult.User.AccountNumber) && CrossSettings.Current.AddOrUpdateValue(SessionTokenStorageKey, authResult.Token);
            }
            if (DeviceLoginSuccessful)
            {
                // A fresh login keeps nothing from any earlier user.
                currentUser = InitializeUser(authResult.User, null);
                // Stops RefreshUserData from fetching again straight after login.
                lastUserDataUpdate = DateTime.UtcNow;
            }
            return DeviceLoginSuccessful;
        }

        protected void DeviceLogout()
        {
            if (useSecureStorage)
            {
                CrossSecureStorage.Current.DeleteKey(AccountNumberStorageKey);
                CrossSecureStorage.Current.DeleteKey(SessionTokenStorageKey);
            }
            else
            {
                CrossSettings.Current.Remove(AccountNumberStorageKey);
                CrossSettings.Current.Remove(SessionTokenStorageKey);
            }
            // Clearing currentUser makes IsLoggedIn false even if a key deletion did not happen.
            currentUser = null;
        }
        #endregion

        #region Protected API Methods
        /// <summary>
        /// Fire-and-forget: the result and any exception are ignored, and it does not wait for the
        /// call before local logout.
        /// </summary>
        protected void CallApiLogout()
        {
            SetUserCredentials();
            // This runs the task in a task so we don't have to wait for the task to finish.
            Task.Run(() => serviceClient.InvokeApiAsync("Logout", HttpMethod.Post));
        }

        /// <summary>
        /// Every CallApi overload maps a 401 to Unauthorized and signs the device out; all other
        /// exceptions give Error without being rethrown.
        /// </summary>
        protected async Task<ApiResponse> CallApi(string endpoint, HttpMethod method, IDictionary<string, string> parameters = null)
        {
            SetUserCredentials();
            var responseResult = ApiResult.Error;
            try
            {
                await serviceClient.InvokeApiAsync(endpoint, method, parameters);
                responseResult = ApiResult.Success;
            }
            catch (MobileServiceInvalidOperationException msioex)
            {
                responseResult = GetApiResultFromMobileException(msioex);
                if (responseResult == ApiResult.Unauthorized)
                {
                    // Clears the stored session and raises ApiLogoutEvent so the UI can react.
                    ApiLogout();
                }
            }
            catch (System.Exception)
            {
            }
            return new ApiResponse { Result = responseResult };
        }

        protected async Task<ApiResponse<T>> CallApi<T>(string endpoint, HttpMethod method, IDictionary<string, string> parameters = null)
        {
            SetUserCredentials();
            T responseData = default(T);
            var responseResult = ApiResult.Error;
            try
            {
                responseData = await serviceClient.InvokeApiAsync<T>(endpoint, method, parameters);
                responseResult = ApiResult.Success;
            }
            catch (MobileServiceInvalidOperationException msioex)
            {
                responseResult = GetApiResultFromMobileException(msioex);
                if (responseResult == ApiResult.Unauthorized)
                {
                    ApiLogout();
                }
            }
            catch (System.Exception)
            {
            }
            return new ApiResponse<T> { Result = responseResult, Data = responseData };
        }

        /// <summary>
        /// The response body is read as a string and thrown away; only the result is returned.
        /// </summary>
        protected async Task<ApiResponse> CallApi<T>(string endpoint, HttpMethod method, T data, IDictionary<string, string> parameters = null)
        {
            SetUserCredentials();
            var responseResult = ApiResult.Error;
            try
            {
                await serviceClient.InvokeApiAsync<T, string>(endpoint, data, method, parameters);
                responseResult = ApiResult.Success;
            }
            catch (MobileServiceInvalidOperationException msioex)
            {
                responseResult = GetApiResultFromMobileException(msioex);
                if (responseResult == ApiResult.Unauthorized)
                {
                    ApiLogout();
                }
            }
            catch (System.Exception)
            {
            }
            return new ApiResponse { Result = responseResult };
        }

        protected async Task<ApiResponse<U>> CallApi<T, U>(string endpoint, HttpMethod method, T data, IDictionary<string, string> parameters = null)
        {
            SetUserCredentials();
            U responseData = default(U);
            var responseResult = ApiResult.Error;
            try
            {
                responseData = await serviceClient.InvokeApiAsync<T, U>(endpoint, data, method, parameters);
                responseResult = ApiResult.Success;
            }
            catch (MobileServiceInvalidOperationException msioex)
            {
                responseResult = GetApiResultFromMobileException(msioex);
                if (responseResult == ApiResult.Unauthorized)
                {
                    ApiLogout();
                }
            }
            catch (System.Exception)
            {
            }
            return new ApiResponse<U> { Result = responseResult, Data = responseData };
        }
        #endregion

        #region Private Methods
        // Sets the credentials on the ApiClient object for use with the next API call.
        // If the user is not logged in, setting the current user to null is a workaround to make the ApiClient send a fresh call instead of reuse an old cached session.
        private void SetUserCredentials()
        {
            if (IsDeviceLoggedIn())
            {
                if (useSecureStorage)
                {
                    serviceClient.CurrentUser = new MobileServiceUser(CrossSecureStorage.Current.GetValue(AccountNumberStorageKey));
                    serviceClient.CurrentUser.MobileServiceAuthenticationToken = CrossSecureStorage.Current.GetValue(SessionTokenStorageKey);
                }
                else
                {
                    serviceClient.CurrentUser = new MobileServiceUser(CrossSettings.Current.GetValueOrDefault(AccountNumberStorageKey, (string)null));
                    serviceClient.CurrentUser.MobileServiceAuthenticationToken = CrossSettings.Current.GetValueOrDefault(SessionTokenStorageKey, (string)null);
                }
            }
            else
            {
                if (serviceClient != null)
                {
                    serviceClient.CurrentUser = null;
                }
            }
        }

        private ApiResult GetApiResultFromMobileException(MobileServiceInvalidOperationException ex)
        {
            // Only 401 and 410 have their own results; every other status is Error.
            switch (ex.Response.StatusCode)
            {
                case HttpStatusCode.Unauthorized:
                    return ApiResult.Unauthorized;
                case HttpStatusCode.Gone:
                    return ApiResult.Gone;
                default:
                    return ApiResult.Error;
            }
        }

        private void ApiLogout()
        {
            // The check makes repeated 401s publish ApiLogoutEvent only once per session.
            if (IsDeviceLoggedIn())
            {
                DeviceLogout();
                eventAggregator.GetEvent<ApiLogoutEvent>().Publish();
            }
        }

        /// <summary>
        /// newUser must have at least one location. The selection tries the previous selection,
        /// then the user's own account number, then the first location.
        /// </summary>
        private User InitializeUser(User newUser, User previousUser = null)
        {
            if (previousUser != null)
            {
                foreach (var newLocation in newUser.Locations)
                {
                    var prevLocation = previousUser.Locations.FirstOrDefault(x => x.AccountNumber == newLocation.AccountNumber);
                    if (prevLocation != null)
                        newLocation.LastOutageSubmission = prevLocation.LastOutageSubmission;
                }
            }

            var selectedAccountNumber = previousUser?.SelectedLocation?.AccountNumber;

            if (!newUser.ChangeSelectedLocation(selectedAccountNumber))
                if (!newUser.ChangeSelectedLocation(newUser.AccountNumber)) // Fall back to the original selected account number
                    newUser.ChangeSelectedLocation(newUser.Locations.First().AccountNumber); // Fall back to the first location in the list.

            return newUser;
        }
        #endregion
    }
}
