using Prism.Events;

namespace NordeBex.Mobile.UI.Events
{
    /// <summary>
    /// Published when the user's selected service location changes.
    /// </summary>
    public class ChangeLocationEvent : PubSubEvent { }
}
