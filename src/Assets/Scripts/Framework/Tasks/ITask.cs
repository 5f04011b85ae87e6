/*
 * Contract for disposable tasks with a state, an event messenger, and start and fail operations.
 */
namespace Framework.Common.Tasks
{
    public interface ITask : System.IDisposable
    {
        EventMessenger eventMessenger { get; }

        TaskState state { get; }

        void Start();

        void Fail();
    }
}
