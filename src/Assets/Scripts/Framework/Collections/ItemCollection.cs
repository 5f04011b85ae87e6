/*
 * A dictionary of items keyed by each item's own id, with an EventMessenger that raises ItemAdded
 * or ItemRemoved after each change. The events carry only their type, so listeners must read the
 * collection again. Dispose disposes every disposable item, empties the dictionary and disposes
 * the messenger, after which no listener receives events.
 */
using System;
using System.Collections.Generic;

namespace Framework.Common.Collections
{
    public class ItemCollection<TKey, TItem> : IHaveID<string>, IHaveEvents, IDisposable where TItem : IHaveID<TKey>
    {
        protected Dictionary<TKey, TItem> _items = new Dictionary<TKey, TItem>();

        public ItemCollection(string id = null)
        {
            this.id = id;
            eventMessenger = new EventMessenger();
        }

        public string id { get; set; }
        public EventMessenger eventMessenger { get; private set; }

        public TItem GetItem(TKey key)
        {
            TItem item;
            // A null key or a missing key gives default(TItem) instead of an exception.
            return key != null && _items.TryGetValue(key, out item) ? item : default(TItem);
        }

        public bool HaveItem(TKey key)
        {
            return _items.ContainsKey(key);
        }

        public void AddItem(TItem item)
        {
            // Dictionary.Add throws on a duplicate id, and then no event is raised.
            _items.Add(item.id, item);
            eventMessenger.Raise(new SimpleEvent((int) CollectionEvents.ItemAdded));
        }

        public void RemoveItem(TKey key, bool dispose)
        {
            TItem item;
            if (!_items.TryGetValue(key, out item))
                return;

            _items.Remove(key);
            // The item is already gone when listeners run, and it is disposed only after they
            // return.
            eventMessenger.Raise(new SimpleEvent((int) CollectionEvents.ItemRemoved));
            if (dispose && item is IDisposable)
                ((IDisposable) item).Dispose();
        }

        public List<TKey> GetKeys()
        {
            return new List<TKey>(_items.Keys);
        }

        public virtual void Dispose()
        {
            foreach (var item in _items.Values)
            {
                if (item is IDisposable)
                    ((IDisposable) item).Dispose();
            }
            _items.Clear();
            eventMessenger.Dispose();
        }
    }
}
