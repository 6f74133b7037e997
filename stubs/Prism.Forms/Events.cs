// Stand-in for Prism.Events (Prism.Core): one aggregator of events, subscribers called on publish.
using System;
using System.Collections.Generic;

namespace Prism.Events
{
    public abstract class EventBase
    {
    }

    public interface IEventAggregator
    {
        TEventType GetEvent<TEventType>() where TEventType : EventBase, new();
    }

    public class EventAggregator : IEventAggregator
    {
        private readonly Dictionary<Type, EventBase> events = new Dictionary<Type, EventBase>();

        public TEventType GetEvent<TEventType>() where TEventType : EventBase, new()
        {
            lock (events)
            {
                if (!events.TryGetValue(typeof(TEventType), out var found))
                {
                    found = new TEventType();
                    events[typeof(TEventType)] = found;
                }
                return (TEventType)found;
            }
        }
    }

    /// <summary>
    /// In both event types here, subscribers are held strongly and can't be removed, whereas
    /// Prism's Subscribe keeps a weak reference by default and returns a token for Unsubscribe.
    /// </summary>
    public class PubSubEvent : EventBase
    {
        private readonly List<Action> subscribers = new List<Action>();

        public void Subscribe(Action action)
        {
            lock (subscribers) subscribers.Add(action);
        }

        public void Publish()
        {
            Action[] current;
            lock (subscribers) current = subscribers.ToArray();
            foreach (var action in current) action();
        }
    }

    public class PubSubEvent<TPayload> : EventBase
    {
        private readonly List<Action<TPayload>> subscribers = new List<Action<TPayload>>();

        public void Subscribe(Action<TPayload> action)
        {
            lock (subscribers) subscribers.Add(action);
        }

        public void Publish(TPayload payload)
        {
            Action<TPayload>[] current;
            lock (subscribers) current = subscribers.ToArray();
            foreach (var action in current) action(payload);
        }
    }
}
