/*
 * Base task with a one-way life cycle: NotStarted, then Running, then Complete or Failed. Start,
 * Fail, Complete and Dispose each change state only from the states they accept, and each raises
 * the matching event on the task's own messenger. Fail and Complete both end in Dispose, which
 * releases the messenger.
 */
using System;

namespace Framework.Common.Tasks
{
    public abstract class TaskBase : IDisposable, ITask
    {
        public string debugName;

        protected TaskBase()
        {
            eventMessenger = new EventMessenger();
        }

        public EventMessenger eventMessenger { get; private set; }
        public bool isDisposed { get; private set; }
        public TaskState state { get; private set; }

        public virtual void Start()
        {
            if (state != TaskState.NotStarted)
                return;

            state = TaskState.Running;
            eventMessenger.Raise(new TaskEvent((int) TaskEventType.Start, this));
        }

        public virtual void Fail()
        {
            if (state != TaskState.Complete && state != TaskState.Failed)
            {
                state = TaskState.Failed;
                eventMessenger.Raise(new TaskEvent((int) TaskEventType.Fail, this));
            }
            // Runs even when the task had already ended, so a second Fail still disposes the task.
            Dispose();
        }

        protected void Complete()
        {
            if (state != TaskState.Complete && state != TaskState.Failed)
            {
                state = TaskState.Complete;
                eventMessenger.Raise(new TaskEvent((int) TaskEventType.Complete, this));
            }
            // The event is raised before Dispose, so listeners hear it while the messenger still
            // exists.
            Dispose();
        }

        public virtual void Dispose()
        {
            if (isDisposed) return;

            isDisposed = true;

            // Disposing a running task counts as a failure, and listeners are told so.
            if (state == TaskState.Running)
            {
                state = TaskState.Failed;
                eventMessenger.Raise(new TaskEvent((int) TaskEventType.Fail, this));
            }

            eventMessenger.Dispose();
            eventMessenger = null;
        }

        public override string ToString()
        {
            return string.Format("[{0} {1}]", GetType().Name, debugName);
        }
    }
}
