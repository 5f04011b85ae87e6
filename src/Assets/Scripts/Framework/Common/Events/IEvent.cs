/*
 * Contract for events, exposing only an integer event type used when raising and listening.
 */
namespace Framework.Common
{
    public interface IEvent
    {
        int eventType { get; }
    }
}
