/*
 * Runs actions in the background and tracks them from queued to running. Enqueue records a Future
 * in the queued list, raises ActionQueued and returns the future at once. A pool task then moves
 * the action to the running list, starts the future, runs the action synchronously, pads the run
 * to the minimum time and settles the running action's promise as succeeded, cancelled or faulted.
 * The action's optional hook interfaces are called before the matching promise callbacks, and the
 * finished hook and OnFinished come last, in a finally block. Both lists share one lock and are
 * read only as copies.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Threading;
using System.Threading.Tasks;

namespace Actions
{
    public class QueuedActionEventArgs : EventArgs
    {
        public QueuedActionEventArgs(IFuture future)
        {
            Future = future;
        }

        public IFuture Future { get; }
    }

    public class ActionsQueue : IActionsQueue, IDisposable
    {
        private readonly IActionUI _actionUI;
        /// <summary>
        /// Guards both lists; the getters copy under it so callers can enumerate while actions
        /// start and end on other threads.
        /// </summary>
        private readonly object _lock = new object();
        private readonly List<IFuture> _queuedActions = new List<IFuture>();
        private readonly List<IRunningAction> _runningActions = new List<IRunningAction>();

        public ActionsQueue(IActionUI actionUI)
        {
            _actionUI = actionUI;
        }
        ~ActionsQueue()
        {
            Dispose(false);
        }
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        protected virtual void Dispose(bool disposing)
        {
        }

        public event EventHandler<QueuedActionEventArgs> ActionQueued;

        public IEnumerable<IRunningAction> RunningActions
        {
            get
            {
                lock (_lock)
                    return new List<IRunningAction>(_runningActions);
            }
        }

        public IEnumerable<IFuture> QueuedActions
        {
            get
            {
                lock (_lock)
                    return new List<IFuture>(_queuedActions);
            }
        }

        public IFuture Enqueue(IAction action)
        {
            return Enqueue(action, TimeSpan.Zero);
        }

        public IFuture Enqueue(IAction action, TimeSpan minimumExecutionTime)
        {
            Future future = new Future();

            // Added before the event is raised, so synchronous ActionQueued handlers already find
            // the future in QueuedActions.
            lock (_lock)
                _queuedActions.Add(future);

            ActionQueued?.Invoke(this, new QueuedActionEventArgs(future));

            // Handed to the running action so that a retry goes back through this queue with the
            // same minimum execution time.
            IFuture RetryEnqueue(IAction retryAction)
            {
                return Enqueue(retryAction, minimumExecutionTime);
            }

            // Not awaited, so Enqueue returns before the action starts. Each enqueued action gets
            // its own pool task, and nothing here makes them run one after another.
            Task.Run(async () =>
            {
                // The source is disposed when the run ends, after OnFinished has been called.
                using (CancellationTokenSource cancellationTokenSource = new CancellationTokenSource())
                {
                    ActionContext actionContext = new ActionContext(_actionUI, cancellationTokenSource.Token);
                    RunningAction runningAction = new RunningAction(action, cancellationTokenSource, RetryEnqueue);
                    // The move is one locked step, so the two lists never hold the action at the
                    // same time.
                    lock (_lock)
                    {
                        _queuedActions.Remove(future);
                        _runningActions.Add(runningAction);
                    }
                    try
                    {
                        Stopwatch stopwatch = Stopwatch.StartNew();
                        try
                        {
                            // Called after the lists are updated, so WhenStarted callbacks see the
                            // action in RunningActions; a callback that throws faults the action.
                            future.OnStarted(runningAction);

                            action.Run(actionContext);

                            stopwatch.Stop();
                            // Pads only a run that returns normally; e.g. a 300 ms run with a 1 s
                            // minimum waits 700 ms before success is reported, while a run that
                            // throws is reported at once.
                            if (stopwatch.Elapsed < minimumExecutionTime)
                                await Task.Delay(minimumExecutionTime - stopwatch.Elapsed);

                            if (action is IActionSucceeded succeeded)
                                succeeded.WhenSucceeded();

                            runningAction.Promise.OnSucceeded();
                        }
                        catch (Exception e)
                        {
                            // Only cancellation of this run's own token counts as cancelled; any
                            // other exception, including one thrown by a WhenStarted callback,
                            // WhenSucceeded or a success callback, is reported as a fault.
                            if (e.IsCancellationFor(cancellationTokenSource.Token))
                            {
                                if (action is IActionCancelled cancelled)
                                    cancelled.WhenCancelled();

                                runningAction.Promise.OnCancelled();
                            }
                            else
                            {
                                if (action is IActionFaulted faulted)
                                    faulted.WhenFaulted(e);

                                runningAction.Promise.OnFaulted(e);
                            }
                        }
                    }
                    finally
                    {
                        // Removed before the finished hooks run, so those hooks no longer see the
                        // action in RunningActions.
                        lock (_lock)
                            _runningActions.Remove(runningAction);

                        if (action is IActionFinished finished)
                            finished.WhenFinished();

                        runningAction.Promise.OnFinished();
                    }
                }
            });

            return future;
        }
    }
}
