using Prism.Events;

namespace NordeBex.Mobile.UI.Events
{
    /// <summary>
    /// Published with true after a sign-in and with false after a sign-out.
    /// </summary>
    public class LoginEvent : PubSubEvent<bool> { }
}
