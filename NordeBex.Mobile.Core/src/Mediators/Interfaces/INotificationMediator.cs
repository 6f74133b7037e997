/*
 * Stores a push device handle and registers the device for notifications through the API.
 */
using System.Threading.Tasks;
using NordeBex.Mobile.Core.Models;

namespace NordeBex.Mobile.Core.Mediators.Interfaces
{
    public interface INotificationMediator : IBaseMediator
    {
        Task SetDeviceHandle(string handle);

        Task RegisterForNotifications();
    }
}
