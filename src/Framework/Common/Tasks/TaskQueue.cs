/*
 * Runs its tasks one after another. Only the head is started; when it completes it is removed and
 * the next one starts, and the queue completes itself once it is empty. A failing task either
 * fails the whole queue or counts as completed, depending on mode. The queue learns of progress
 * only through the Complete and Fail listeners that AddTask attaches and that RemoveTask or
 * Dispose detach.
 */
using System;
using System.Collections.Generic;
using Framework.Common;

namespace Framework.Common.Tasks
{
    /// <summary>
    /// Представляет собой очередь из задач, которые выполняются последовательно
    /// </summary>
    public class TaskQueue : TaskBase
    {
        public enum TaskQueueMode
        {
            /// <summary>
            /// Завершиться с ошибкой, если одна из задач завершилась с ошибкой
            /// </summary>
            FailOnAnyTask = 0,

            NeverFail
        }

        private readonly List<ITask> _tasks = new List<ITask>();

        public TaskQueue(TaskQueueMode mode = TaskQueueMode.FailOnAnyTask, bool autoRestart = false)
        {
            this.mode = mode;
            this.autoRestart = autoRestart;
        }

        public TaskQueueMode mode { get; private set; }

        public bool autoRestart { get; private set; }

        public ITask currentTask
        {
            get { return _tasks.Count > 0 ? _tasks[0] : null; }
        }

        public bool AddTask(ITask task)
        {
            // Finished tasks are rejected with false, since they would never raise the events the
            // queue waits for.
            if (task.state == TaskState.Failed || task.state == TaskState.Complete)
                return false;

            task.eventMessenger.AddListener((int) TaskEventType.Complete, OnInnerTaskComplete);
            task.eventMessenger.AddListener((int) TaskEventType.Fail, OnInnerTaskFailed);
            _tasks.Add(task);

            return true;
        }

        public void RemoveTask(ITask task)
        {
            if (!_tasks.Contains(task))
                return;

            task.eventMessenger.RemoveListener((int) TaskEventType.Complete, OnInnerTaskComplete);
            task.eventMessenger.RemoveListener((int) TaskEventType.Fail, OnInnerTaskFailed);
            _tasks.Remove(task);
        }

        public override void Start()
        {
            if (state == TaskState.Running)
                return;

            base.Start();
            TryStartNextTask();
        }

        /// <summary>
        /// An empty queue completes at once, which also disposes it.
        /// </summary>
        private void TryStartNextTask()
        {
            if (_tasks.Count > 0)
                _tasks[0].Start();
            else
                Complete();
        }

        private void OnInnerTaskComplete(IEvent @event)
        {
            var taskEvent = (TaskEvent) @event;
            var task = taskEvent.task;

            if (task == null || !_tasks.Contains(task))
                throw new InvalidOperationException();

            // Only the head's completion moves the queue on; a later task that finishes early is
            // simply dropped from the list.
            var isCurrentTaskComplete = task == _tasks[0];
            RemoveTask(task);
            if (isCurrentTaskComplete)
                TryStartNextTask();
        }

        private void OnInnerTaskFailed(IEvent @event)
        {
            var taskEvent = (TaskEvent) @event;
            var task = taskEvent.task;

            if (task == null || !_tasks.Contains(task))
                throw new InvalidOperationException();

            // In NeverFail mode a failed task is handled exactly like a completed one.
            if (mode == TaskQueueMode.FailOnAnyTask)
                Fail();
            else
                OnInnerTaskComplete(@event);
        }

        public override void Dispose()
        {
            if (isDisposed)
                return;

            base.Dispose();

            // The listeners come off before task.Fail, so the failure events cannot re-enter the
            // handlers and change _tasks during this loop.
            foreach (var task in _tasks)
            {
                task.eventMessenger.RemoveListener((int) TaskEventType.Complete, OnInnerTaskComplete);
                task.eventMessenger.RemoveListener((int) TaskEventType.Fail, OnInnerTaskFailed);
                task.Fail();
            }
            _tasks.Clear();
        }
    }
}
