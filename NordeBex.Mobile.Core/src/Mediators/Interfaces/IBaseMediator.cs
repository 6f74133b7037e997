/*
 * Shared mediator contract: the current user, a user-data refresh, and two separate login checks.
 */
using NordeBex.Mobile.Core.Models;
using System.Threading.Tasks;

namespace NordeBex.Mobile.Core.Mediators.Interfaces
{
    public interface IBaseMediator
    {
        User CurrentUser { get; }

        Task<bool?> RefreshUserData();

        bool IsLoggedIn();

        bool IsDeviceLoggedIn();
    }
}
