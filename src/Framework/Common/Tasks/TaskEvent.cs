/*
 * Task life-cycle event that holds its task only weakly, so task returns null once the task has
 * been collected.
 */
namespace Framework.Common.Tasks
{
    public class TaskEvent : IEvent
    {
        private WeakRef<ITask> _taskRef;

        public TaskEvent(int eventType, ITask task)
        {
            this.eventType = eventType;
            _taskRef = default(WeakRef<ITask>);
            _taskRef.Set(task);
        }

        public int eventType { get; protected set; }

        public ITask task
        {
            get { return _taskRef.Obj; }
        }
    }

}
