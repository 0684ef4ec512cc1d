/*
 * xUnit tests that drive ActionsQueue with RecordingAction and RetryableAction. They check when
 * actions are queued and start, how each outcome is reported, and in what order the action's hooks
 * and the promise's callbacks run. Each test blocks through the Wait helpers or a
 * TaskCompletionSource with a timeout, so an action that never starts or ends fails an assertion
 * instead of hanging the run.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Xunit;

namespace Actions.Tests
{
    public class ActionsQueueTests
    {
        /// <summary>
        /// xUnit creates a new class instance for each test, so every test has its own UI; the
        /// first test checks that the action's context carries this same object.
        /// </summary>
        private readonly TestActionUI _ui = new TestActionUI();

        [Fact]
        public void Enqueue_RunsTheActionAndReportsStartAndSuccessInOrder()
        {
            ActionsQueue queue = new ActionsQueue(_ui);
            // Release keeps the action inside Run, so the test can inspect the queue's lists while
            // the action is running; the timeout ends the wait if the test fails before it sets
            // the event.
            ManualResetEventSlim release = new ManualResetEventSlim();
            IActionContext context = null;
            RecordingAction action = new RecordingAction(ctx => { context = ctx; release.Wait(Wait.Timeout); }, "file.txt");
            IFuture queuedFuture = null;
            bool listedAsQueued = false;
            // The handler runs during Enqueue, so it records whether the future was already listed
            // in QueuedActions at that moment.
            queue.ActionQueued += (sender, e) =>
            {
                queuedFuture = e.Future;
                listedAsQueued = queue.QueuedActions.Contains(e.Future);
            };

            IFuture future = queue.Enqueue(action);
            IRunningAction running = Wait.ForStart(future);

            Assert.Same(future, queuedFuture);
            Assert.True(listedAsQueued);
            // Once started, the action has left QueuedActions and is the only entry in
            // RunningActions.
            Assert.Empty(queue.QueuedActions);
            Assert.Equal(new[] { running }, queue.RunningActions);
            // The running view shares the action's own Message and Progress objects and exposes
            // the targets passed to its constructor.
            Assert.Same(((IAction)action).Message, running.Message);
            Assert.Same(((IAction)action).Progress, running.Progress);
            Assert.Equal(new object[] { "file.txt" }, running.Targets);

            TaskCompletionSource<bool> finished = new TaskCompletionSource<bool>();
            // Both callbacks are attached before release. The log then shows that, for each stage,
            // the action's own hook runs before the promise callback, and that success comes
            // before finished.
            running.Promise.WhenSucceeded(() => action.Log.Add("Promise.WhenSucceeded"));
            running.Promise.WhenFinished(() => { action.Log.Add("Promise.WhenFinished"); finished.SetResult(true); });
            release.Set();

            Assert.True(finished.Task.Wait(Wait.Timeout));
            Assert.Same(_ui, context.ActionUI);
            Assert.Equal(new[] { "WhenSucceeded", "Promise.WhenSucceeded", "WhenFinished", "Promise.WhenFinished" }, action.Log);
            Assert.Empty(queue.RunningActions);
        }

        [Fact]
        public void WhenStartedCallbackThatThrows_FaultsAndFinishesTheAction()
        {
            ActionsQueue queue = new ActionsQueue(_ui);
            RecordingAction action = new RecordingAction(ctx => { });
            TaskCompletionSource<IRunningAction> finished = new TaskCompletionSource<IRunningAction>();
            // The second WhenStarted callback throws. Even though Run does nothing, the action
            // then ends faulted with that exception and never logs WhenSucceeded. The first
            // callback is what lets the test see the finish.
            queue.ActionQueued += (sender, e) => e.Future
                .WhenStarted(running => running.Promise.WhenFinished(() => finished.SetResult(running)))
                .WhenStarted(running => throw new InvalidOperationException("bad callback"));

            queue.Enqueue(action);

            Assert.True(finished.Task.Wait(Wait.Timeout), "the action did not finish");
            Assert.Equal("faulted: bad callback", Wait.ForOutcome(finished.Task.Result));
            Assert.Equal(new[] { "WhenFaulted: bad callback", "WhenFinished" }, action.Log);
            Assert.Empty(queue.RunningActions);
        }

        [Fact]
        public void Enqueue_WithMinimumTime_PadsAShortRunBeforeSuccess()
        {
            ActionsQueue queue = new ActionsQueue(_ui);
            Stopwatch stopwatch = Stopwatch.StartNew();

            // The second argument is a minimum time, so an empty run still succeeds only after
            // about half a second.
            IRunningAction running = Wait.ForStart(queue.Enqueue(new RecordingAction(ctx => { }), Wait.MinimumTime));

            Assert.Equal("succeeded", Wait.ForOutcome(running));
            Assert.True(stopwatch.Elapsed >= Wait.PaddedAtLeast, stopwatch.Elapsed.ToString());
        }

        [Fact]
        public void RequestCancellation_EndsAnActionThatThrowsOnItsToken_AsCancelled()
        {
            ActionsQueue queue = new ActionsQueue(_ui);
            RecordingAction action = new RecordingAction(ctx =>
            {
                // The action waits on its token's handle until cancellation is requested, then
                // throws for that same token, which the queue reports as cancelled.
                ctx.CancellationToken.WaitHandle.WaitOne(Wait.Timeout);
                ctx.CancellationToken.ThrowIfCancellationRequested();
            });
            IRunningAction running = Wait.ForStart(queue.Enqueue(action));

            running.RequestCancellation();

            Assert.Equal("cancelled", Wait.ForOutcome(running));
            Assert.Equal(new[] { "WhenCancelled", "WhenFinished" }, action.Log);
        }

        [Fact]
        public void OperationCanceledExceptionOfAnotherToken_IsAFault()
        {
            ActionsQueue queue = new ActionsQueue(_ui);
            RecordingAction action = new RecordingAction(ctx =>
            {
                // The OperationCanceledException comes from a different, already cancelled token,
                // and the queue reports it as a fault. So cancellation is recognised by the
                // context's token, not by the exception type alone.
                using (CancellationTokenSource other = new CancellationTokenSource())
                {
                    other.Cancel();
                    other.Token.ThrowIfCancellationRequested();
                }
            });

            IRunningAction running = Wait.ForStart(queue.Enqueue(action));

            Assert.StartsWith("faulted: ", Wait.ForOutcome(running));
            Assert.StartsWith("WhenFaulted: ", action.Log[0]);
        }

        [Fact]
        public void Fault_ReachesTheActionAndEveryPromiseSubscriber_AlsoOneThatComesLate()
        {
            ActionsQueue queue = new ActionsQueue(_ui);
            IOException error = new IOException("disk full");
            RecordingAction action = new RecordingAction(ctx => throw error);
            IRunningAction running = Wait.ForStart(queue.Enqueue(action));

            Assert.Equal("faulted: disk full", Wait.ForOutcome(running));

            Exception late = null;
            // A callback attached after the fault runs at once, before the next line, and receives
            // the same exception instance that the action threw.
            running.Promise.WhenFaulted(e => late = e);
            Assert.Same(error, late);
            Assert.Equal(new[] { "WhenFaulted: disk full", "WhenFinished" }, action.Log);
        }

        [Fact]
        public void Retry_EnqueuesTheSameActionWithTheSameMinimumTime_WhenTheActionAllowsIt()
        {
            ActionsQueue queue = new ActionsQueue(_ui);
            int runs = 0;
            RetryableAction action = new RetryableAction(ctx =>
            {
                // Interlocked keeps the count exact across the two runs; the first run throws
                // IOException and the retry succeeds.
                if (Interlocked.Increment(ref runs) == 1)
                    throw new IOException("busy");
            }, e => e is IOException);
            IRunningAction first = Wait.ForStart(queue.Enqueue(action, Wait.MinimumTime));
            Assert.Equal("faulted: busy", Wait.ForOutcome(first));

            // CanRetry asks the action's own predicate, so it accepts IOException and rejects
            // other exceptions.
            Assert.True(first.CanRetry(new IOException()));
            Assert.False(first.CanRetry(new InvalidOperationException()));
            Stopwatch stopwatch = Stopwatch.StartNew();
            // Retry hands back a future for a new run of the same action; the stopwatch shows that
            // the half-second minimum time carries over to it.
            IRunningAction second = Wait.ForStart(first.Retry());

            Assert.Equal("succeeded", Wait.ForOutcome(second));
            Assert.True(stopwatch.Elapsed >= Wait.PaddedAtLeast, stopwatch.Elapsed.ToString());
            Assert.Equal(2, runs);

            // RecordingAction does not implement IActionRetryable, so CanRetry is false even for
            // the IOException it threw.
            IRunningAction notRetryable = Wait.ForStart(queue.Enqueue(new RecordingAction(ctx => throw new IOException("busy"))));
            Assert.Equal("faulted: busy", Wait.ForOutcome(notRetryable));
            Assert.False(notRetryable.CanRetry(new IOException()));
        }
    }
}
