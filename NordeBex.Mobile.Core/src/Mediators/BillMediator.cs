/*
 * Fetches billing data for one account from four GET endpoints, each sent the account number as
 * the accountNumber parameter. Every method follows the same pattern: call BaseMediator's generic
 * CallApi, return the payload on Success and null otherwise. Unauthorized, Gone and Error replies
 * all become null to the caller. An Unauthorized reply has already logged the device out and
 * published ApiLogoutEvent inside CallApi by the time null comes back.
 */
using System.Collections.Generic;
using System.Net.Http;
using System.Threading.Tasks;
using NordeBex.Mobile.Core.Mediators.Interfaces;
using NordeBex.Mobile.Core.Models;
using Prism.Events;

namespace NordeBex.Mobile.Core.Mediators
{
    public class BillMediator : BaseMediator, IBillMediator
    {
        public BillMediator(IEventAggregator eventAggregator): base(eventAggregator)
        {
        }

        public async Task<BillDetail> GetBillDetails(string accountNumber)
        {
            var parameters = new Dictionary<string, string>();
            parameters.Add("accountNumber", accountNumber);
            // CallApi catches every exception, so network failures do not throw here; they arrive
            // as ApiResult.Error and give null.
            var response = await CallApi<BillDetail>("BillDetail", HttpMethod.Get, parameters);
            if(response.Result == ApiResult.Success)
            {
                return response.Data;
            }
            return null;
        }

        public async Task<OneTimePaymentValues> GetOneTimePaymentValues(string accountNumber)
        {
            var parameters = new Dictionary<string, string>();
            parameters.Add("accountNumber", accountNumber);
            var response = await CallApi<OneTimePaymentValues>("OneTimePaymentValues", HttpMethod.Get, parameters);
            if (response.Result == ApiResult.Success)
            {
                return response.Data;
            }
            return null;
        }

        public async Task<string> GetCurrentBillUrl(string accountNumber)
        {
            var parameters = new Dictionary<string, string>();
            parameters.Add("accountNumber", accountNumber);
            // Both URL methods return the raw string payload unchanged; null means the call did
            // not succeed.
            var response = await CallApi<string>("CurrentBillUrl", HttpMethod.Get, parameters);
            if (response.Result == ApiResult.Success)
            {
                return response.Data;
            }
            return null;
        }

        public async Task<string> GetBillHistoryUrl(string accountNumber)
        {
            var parameters = new Dictionary<string, string>();
            parameters.Add("accountNumber", accountNumber);
            var response = await CallApi<string>("BillHistoryUrl", HttpMethod.Get, parameters);
            if (response.Result == ApiResult.Success)
            {
                return response.Data;
            }
            return null;
        }
    }
}
