/*
 * Contract for objects that expose an EventMessenger for raising and listening to events.
 */
namespace Framework.Common
{
    public interface IHaveEvents
    {
        EventMessenger eventMessenger { get; }
    }
}
