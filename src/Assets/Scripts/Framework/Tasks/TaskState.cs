/*
 * Lists task lifecycle states, from not started through completion, failure and disposal.
 */
namespace Framework.Common.Tasks
{
    public enum TaskState
    {
        NotStarted,
        Running,
        Complete,
        Failed,
        Disposed
    }
}
