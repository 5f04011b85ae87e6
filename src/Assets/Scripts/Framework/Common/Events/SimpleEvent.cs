/*
 * An event that carries only its integer type, fixed when the event is made.
 */
namespace Framework.Common
{
    public class SimpleEvent : IEvent
    {
        public SimpleEvent(int eventType)
        {
            this.eventType = eventType;
        }

        public int eventType { get; private set; }
    }
}
