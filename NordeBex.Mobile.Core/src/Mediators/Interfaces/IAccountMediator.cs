/*
 * Adds login, with a nullable result, and logout to the shared mediator contract.
 */
using System.Threading.Tasks;

namespace NordeBex.Mobile.Core.Mediators.Interfaces
{
    public interface IAccountMediator : IBaseMediator
    {
        Task<bool?> LoginAsync(string accountNumber, string pin);
        void Logout();
    }
}
