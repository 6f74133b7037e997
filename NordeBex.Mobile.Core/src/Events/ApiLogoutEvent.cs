/*
 * Payload-free Prism event, published after an Unauthorized API reply clears the stored login.
 */
using Prism.Events;

namespace NordeBex.Mobile.Core.Events
{
    public class ApiLogoutEvent : PubSubEvent { }
}
