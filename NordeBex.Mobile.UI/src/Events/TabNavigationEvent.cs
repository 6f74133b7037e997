using Prism.Events;

namespace NordeBex.Mobile.UI.Events
{
    /// <summary>
    /// Asks the tab host to select the tab with the given identity.
    /// </summary>
    public class TabNavigationEvent : PubSubEvent<TabNavigationEventArgs> { }

    public class TabNavigationEventArgs
    {
        public string TabIdentity { get; set; }
        public bool ResetNavigation { get; set; }
    }
}
