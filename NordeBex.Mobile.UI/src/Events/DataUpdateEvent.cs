using Prism.Events;

namespace NordeBex.Mobile.UI.Events
{
    /// <summary>
    /// Published when the cached user data has been refreshed or changed.
    /// </summary>
    public class DataUpdateEvent : PubSubEvent { }
}
