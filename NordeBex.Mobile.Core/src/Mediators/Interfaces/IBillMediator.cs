/*
 * Bill operations keyed by account number: bill details, one-time payment values, and string URLs
 * for the current bill and bill history.
 */
using NordeBex.Mobile.Core.Models;
using System.Threading.Tasks;

namespace NordeBex.Mobile.Core.Mediators.Interfaces
{
    public interface IBillMediator : IBaseMediator
    {
        Task<BillDetail> GetBillDetails(string accountNumber);

        Task<OneTimePaymentValues> GetOneTimePaymentValues(string accountNumber);

        Task<string> GetCurrentBillUrl(string accountNumber);

        Task<string> GetBillHistoryUrl(string accountNumber);
    }
}
