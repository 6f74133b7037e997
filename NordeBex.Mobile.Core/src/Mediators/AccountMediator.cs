/*
 * Turns login and logout into API calls plus the device-side session storage kept by BaseMediator.
 * LoginAsync posts the account number and last four SSN digits to Auth and stores the returned
 * token and user. Logout notifies the server, then clears local storage.
 */
using System.Net.Http;
using System.Threading.Tasks;
using NordeBex.Mobile.Core.Events;
using NordeBex.Mobile.Core.Mediators.Interfaces;
using NordeBex.Mobile.Core.Models;
using Prism.Events;

namespace NordeBex.Mobile.Core.Mediators
{
    public class AccountMediator : BaseMediator, IAccountMediator
    {
        public AccountMediator(IEventAggregator eventAggregator): base(eventAggregator)
        {
        }

        #region Account Methods
        public async Task<bool?> LoginAsync(string accountNumber, string ssnLast4)
        {
            var credentials = new UserCredentials()
            {
                AccountNumber = accountNumber,
                SsnLast4 = ssnLast4
            };
            var response = await CallApi<UserCredentials, AuthResult>("Auth", HttpMethod.Post, credentials);
            switch (response.Result)
            {
                case ApiResult.Success:
                    // A failed storage write after a successful Auth call also yields null, the
                    // same value a network or server error gives; false comes only from
                    // Unauthorized.
                    return DeviceLogin(response.Data) == true ? (bool?)true : null;
                case ApiResult.Unauthorized:
                    return false;
                default:
                    return null;
            }
        }

        public void Logout()
        {
            // CallApiLogout sets the client credentials synchronously before starting the
            // unawaited server call, so it must run before DeviceLogout removes the token those
            // credentials are read from.
            CallApiLogout();
            DeviceLogout();
        }
        #endregion
    }
}
