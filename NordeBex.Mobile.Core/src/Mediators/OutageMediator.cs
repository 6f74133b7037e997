/*
 * Queries and reports outages for one account, turning any non-success reply into a fixed default
 * instead of an exception. Nullable response types let a missing value be told apart from a real
 * one. GetOutageStatus falls back to OutageStatus.Unknown, and SubmitOutage falls back to false.
 */
using System.Collections.Generic;
using System.Net.Http;
using System.Threading.Tasks;
using NordeBex.Mobile.Core.Mediators.Interfaces;
using NordeBex.Mobile.Core.Models;
using Prism.Events;

namespace NordeBex.Mobile.Core.Mediators
{
    public class OutageMediator : BaseMediator, IOutageMediator
    {
        public OutageMediator(IEventAggregator eventAggregator): base(eventAggregator)
        {
        }

        public async Task<OutageStatus> GetOutageStatus(string accountNumber)
        {
            var parameters = new Dictionary<string, string>();
            parameters.Add("accountNumber", accountNumber);
            // Asking for OutageStatus? makes both a failed call and an empty value leave Data null
            // rather than the enum's default member, so both map to Unknown below.
            var response = await CallApi<OutageStatus?>("OutageStatus", HttpMethod.Get, parameters);
            if(response.Result == ApiResult.Success)
            {
                if(response.Data.HasValue)
                {
                    return response.Data.Value;
                }
            }
            return OutageStatus.Unknown;
        }

        public async Task<bool> SubmitOutage(string accountNumber)
        {
            var parameters = new Dictionary<string, string>();
            parameters.Add("accountNumber", accountNumber);
            // POST with parameters only and no body; Success with a null payload is treated like
            // failure and gives false.
            var response = await CallApi<bool?>("Outage", HttpMethod.Post, parameters);
            if (response.Result == ApiResult.Success)
            {
                if (response.Data.HasValue)
                {
                    return response.Data.Value;
                }
            }
            return false;
        }
    }
}
