/*
 * Outage lookup and reporting for an account; SubmitOutage returns a plain success flag.
 */
using NordeBex.Mobile.Core.Models;
using System.Threading.Tasks;

namespace NordeBex.Mobile.Core.Mediators.Interfaces
{
    public interface IOutageMediator : IBaseMediator
    {
        Task<OutageStatus> GetOutageStatus(string accountNumber);

        Task<bool> SubmitOutage(string accountNumber);
    }
}
