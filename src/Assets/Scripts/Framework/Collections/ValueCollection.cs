/*
 * Holds named integer values and raises ValueChanged for each value that is new or different.
 * GetAllValues returns a copy, so callers can't change the stored values.
 */
using System.Collections.Generic;

namespace Framework.Common.Collections
{
    public class ValueCollection
    {
        private Dictionary<string, int> _values = new Dictionary<string, int>();

        public ValueCollection()
        {
            eventMessenger = new EventMessenger();
        }

        public EventMessenger eventMessenger { get; private set; }

        public void SetValues(Dictionary<string, int> values)
        {
            foreach (var pair in values)
            {
                int oldValue;
                // Setting {a:1, b:2} over {a:1} raises one event, for b. Keys absent from the
                // argument keep their values.
                if (_values.TryGetValue(pair.Key, out oldValue) && oldValue == pair.Value)
                    continue;

                _values[pair.Key] = pair.Value;
                eventMessenger.Raise(new SimpleEvent((int) CollectionEvents.ValueChanged));
            }
        }

        public Dictionary<string, int> GetAllValues()
        {
            return new Dictionary<string, int>(_values);
        }
    }
}
