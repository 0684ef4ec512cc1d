/*
 * Test doubles and helpers shared by the queue tests. TestActionUI shows nothing and turns down
 * every retry. RecordingAction runs a delegate and appends an entry to Log from each outcome hook.
 * RetryableAction adds a retry predicate. Wait turns promise callbacks into blocking waits with a
 * timeout, so tests can assert on start and outcome in order.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Xunit;

namespace Actions.Tests
{
    /// <summary>
    /// The UI a test hands to the queue; the library only passes it on to the actions.
    /// </summary>
    class TestActionUI : IActionUI
    {
        public void Show(IRunningAction action)
        {
        }

        public Task<bool> ConfirmRetry(string title, string message, string details)
        {
            // An already completed task with the answer no.
            return Task.FromResult(false);
        }
    }

    /// <summary>
    /// An action whose Run is a delegate, recording which of its hooks the queue called.
    /// </summary>
    class RecordingAction : ActionBase, IActionSucceeded, IActionFaulted, IActionCancelled, IActionFinished
    {
        private readonly Action<IActionContext> _run;

        /// <summary>
        /// The targets go to ActionBase and come back as the running action's Targets.
        /// </summary>
        public RecordingAction(Action<IActionContext> run, params object[] targets)
            : base(targets)
        {
            _run = run;
        }

        /// <summary>
        /// Each hook appends one fixed entry, and the faulted hook adds the exception's message,
        /// for example "WhenFaulted: disk full". Tests compare the whole list to check which hooks
        /// ran and in what order.
        /// </summary>
        public List<string> Log { get; } = new List<string>();

        public override void Run(IActionContext actionContext)
        {
            _run(actionContext);
        }

        public void WhenSucceeded()
        {
            Log.Add("WhenSucceeded");
        }

        public void WhenFaulted(Exception exception)
        {
            Log.Add("WhenFaulted: " + exception.Message);
        }

        public void WhenCancelled()
        {
            Log.Add("WhenCancelled");
        }

        public void WhenFinished()
        {
            Log.Add("WhenFinished");
        }
    }

    class RetryableAction : RecordingAction, IActionRetryable
    {
        private readonly Func<Exception, bool> _canRetry;

        public RetryableAction(Action<IActionContext> run, Func<Exception, bool> canRetry)
            : base(run)
        {
            _canRetry = canRetry;
        }

        /// <summary>
        /// The queue consults this predicate through IRunningAction.CanRetry.
        /// </summary>
        public bool CanRetry(Exception exception)
        {
            return _canRetry(exception);
        }
    }

    static class Wait
    {
        /// <summary>
        /// The limit on every wait in the tests, so an action that hangs fails an assertion instead
        /// of blocking the test run.
        /// </summary>
        public static readonly TimeSpan Timeout = TimeSpan.FromSeconds(10);
        public static readonly TimeSpan MinimumTime = TimeSpan.FromMilliseconds(500);
        /// <summary>
        /// MinimumTime less the few milliseconds by which Task.Delay's timer may end early.
        /// </summary>
        public static readonly TimeSpan PaddedAtLeast = TimeSpan.FromMilliseconds(450);

        public static IRunningAction ForStart(IFuture future)
        {
            TaskCompletionSource<IRunningAction> started = new TaskCompletionSource<IRunningAction>();
            // TrySetResult lets a callback that fires more than once do no harm.
            future.WhenStarted(action => started.TrySetResult(action));
            Assert.True(started.Task.Wait(Timeout), "the action did not start");
            return started.Task.Result;
        }

        /// <summary>
        /// "succeeded", "cancelled" or "faulted: " and the exception's message.
        /// </summary>
        public static string ForOutcome(IRunningAction action)
        {
            TaskCompletionSource<string> outcome = new TaskCompletionSource<string>();
            // Each of the three outcome callbacks tries to set the result; only the first one
            // counts, and TrySetResult keeps the rest from throwing. The callbacks also fire for
            // an action that has already ended, so the helper can be used after the fact.
            action.Promise.WhenSucceeded(() => outcome.TrySetResult("succeeded"));
            action.Promise.WhenCancelled(() => outcome.TrySetResult("cancelled"));
            action.Promise.WhenFaulted(e => outcome.TrySetResult("faulted: " + e.Message));
            Assert.True(outcome.Task.Wait(Timeout), "the action did not end");
            return outcome.Task.Result;
        }
    }
}
