using System;
using System.Collections.Generic;

namespace Actions;

/// <summary>
/// A global queue containing all actions to be executed.
/// </summary>
public interface IActionsQueue
{
    /// <summary>
    /// Is triggered when a new action is enqueued.
    /// </summary>
    event EventHandler<QueuedActionEventArgs> ActionQueued;

    /// <summary>
    /// Collection of all pending actions.
    /// </summary>
    IEnumerable<IFuture> QueuedActions { get; }

    /// <summary>
    /// Collection of all active and completed actions.
    /// </summary>
    IEnumerable<IRunningAction> RunningActions { get; }

    /// <summary>
    /// The action may not have started yet; use WhenStarted on the returned future to reach its
    /// IRunningAction.
    /// </summary>
    IFuture Enqueue(IAction action);

    IFuture Enqueue(IAction action, TimeSpan minimumExecutionTime);
}
