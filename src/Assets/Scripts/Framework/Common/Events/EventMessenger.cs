/*
 * Dispatches events by integer type to the listeners registered for that type, then to the
 * listeners registered for every event. Within each list, listeners run in the order they were
 * added, and a listener added twice runs twice. After Dispose, adds, removes and Raise are all
 * ignored, so listeners need not unsubscribe from a disposed messenger.
 */
using System;
using System.Collections.Generic;

namespace Framework.Common
{
    public class EventMessenger : IDisposable
    {
        private Dictionary<int, List<Action<IEvent>>> _listeners = new Dictionary<int, List<Action<IEvent>>>();
        private List<Action<IEvent>> _anyEventListeners = new List<Action<IEvent>>();

        public bool isDisposed { get; private set; }

        public void AddListener(int eventType, Action<IEvent> listener)
        {
            if (isDisposed)
                return;

            List<Action<IEvent>> listeners;
            if (!_listeners.TryGetValue(eventType, out listeners))
            {
                listeners = new List<Action<IEvent>>();
                _listeners.Add(eventType, listeners);
            }
            listeners.Add(listener);
        }

        public void RemoveListener(int eventType, Action<IEvent> listener)
        {
            List<Action<IEvent>> listeners;
            // List.Remove takes out only the first matching delegate, so one of two identical
            // registrations remains.
            if (!isDisposed && _listeners.TryGetValue(eventType, out listeners))
                listeners.Remove(listener);
        }

        public void AddAnyEventListener(Action<IEvent> listener)
        {
            if (!isDisposed)
                _anyEventListeners.Add(listener);
        }

        public void RemoveAnyEventListener(Action<IEvent> listener)
        {
            if (!isDisposed)
                _anyEventListeners.Remove(listener);
        }

        // Listeners are called from a copy: a listener may add or remove listeners, or dispose the messenger.
        // A listener removed while the event is raised is not called any more.
        public void Raise(IEvent e)
        {
            if (isDisposed)
                return;

            List<Action<IEvent>> listeners;
            if (_listeners.TryGetValue(e.eventType, out listeners))
                Call(listeners, e);
            Call(_anyEventListeners, e);
        }

        private void Call(List<Action<IEvent>> listeners, IEvent e)
        {
            // A listener added while the event is raised is not in the copy and first runs on the
            // next Raise.
            foreach (var listener in listeners.ToArray())
            {
                // If a listener disposes the messenger, the remaining listeners are skipped, the
                // any-event ones included, since their list is cleared too.
                if (isDisposed)
                    return;
                if (listeners.Contains(listener))
                    listener(e);
            }
        }

        public void Dispose()
        {
            if (isDisposed)
                return;

            isDisposed = true;
            _listeners.Clear();
            _anyEventListeners.Clear();
        }
    }
}
