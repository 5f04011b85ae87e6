/*
 * Tests TaskQueue using ManualTask, which writes "start <name>" to the journal when started and
 * ends only when the test calls Finish or Fail. Watch adds listeners for the start, complete and
 * fail codes, so one journal records the order of starts and events across the queue and its
 * tasks. The three tests cover running in order, failing, and the NeverFail mode.
 */
using System.Collections.Generic;
using Framework.Common;
using Framework.Common.Tasks;
using Xunit;

namespace Hop.Tests
{
    public class TaskQueueTests
    {
        /// <summary>Records the raw event numbers a task raises (Start 20001, Complete 20002, Fail 20003).</summary>
        private static void Watch(ITask task, string name, List<string> journal)
        {
            foreach (var code in new[] { 20001, 20002, 20003 })
            {
                var c = code;
                task.eventMessenger.AddListener(c, e =>
                {
                    // Each listener also checks that the event carries the task it was registered
                    // on.
                    Assert.Same(task, ((TaskEvent) e).task);
                    journal.Add(c + " " + name);
                });
            }
        }

        [Fact]
        public void TasksRunOneAfterAnotherAndTheQueueCompletesAfterTheLast()
        {
            var journal = new List<string>();
            var first = new ManualTask("first", journal);
            var second = new ManualTask("second", journal);
            var queue = new TaskQueue();
            Watch(queue, "queue", journal);
            Watch(second, "second", journal);
            Assert.True(queue.AddTask(first));
            Assert.True(queue.AddTask(second));

            queue.Start();

            // Only the first task starts along with the queue; the second stays NotStarted until
            // the first finishes.
            Assert.Equal(new[] { "20001 queue", "start first" }, journal);
            Assert.Equal(TaskState.NotStarted, second.state);

            first.Finish();

            Assert.Equal(TaskState.Complete, first.state);
            Assert.Equal(TaskState.Running, second.state);
            Assert.Same(second, queue.currentTask);

            second.Finish();

            // The second task's own start event follows "start second", and the queue completes
            // only after the last task does.
            Assert.Equal(new[] { "20001 queue", "start first", "start second", "20001 second", "20002 second", "20002 queue" },
                journal);
            Assert.Equal(TaskState.Complete, queue.state);
            // A queue that has completed refuses any further task.
            Assert.False(queue.AddTask(second));
        }

        [Fact]
        public void AFailingTaskFailsTheQueueAndTheTasksStillWaiting()
        {
            var journal = new List<string>();
            var first = new ManualTask("first", journal);
            var second = new ManualTask("second", journal);
            var queue = new TaskQueue();
            Watch(queue, "queue", journal);
            Watch(second, "second", journal);
            queue.AddTask(first);
            queue.AddTask(second);
            queue.Start();

            first.Fail();

            Assert.Equal(TaskState.Failed, first.state);
            Assert.Equal(TaskState.Failed, queue.state);
            Assert.Equal(TaskState.Failed, second.state);
            Assert.DoesNotContain("start second", journal);
            // The fail event reaches the queue first and then the waiting task, and the second
            // task never starts.
            Assert.Equal(new[] { "20001 queue", "start first", "20003 queue", "20003 second" }, journal);
            Assert.True(first.isDisposed);
            Assert.True(queue.isDisposed);
        }

        [Fact]
        public void InTheNeverFailModeAFailingTaskIsPassedOver()
        {
            var journal = new List<string>();
            var first = new ManualTask("first", journal);
            var second = new ManualTask("second", journal);
            // In NeverFail mode the first task's failure moves the queue on to the second, and the
            // queue still completes.
            var queue = new TaskQueue(TaskQueue.TaskQueueMode.NeverFail);
            queue.AddTask(first);
            queue.AddTask(second);
            queue.Start();

            first.Fail();

            Assert.Same(second, queue.currentTask);
            Assert.Equal(TaskState.Running, second.state);

            second.Finish();

            Assert.Equal(TaskState.Complete, queue.state);
        }
    }
}
