/*
 * Wraps an IAction as an IRunningAction, copying its message, progress and targets once in the
 * constructor. RequestCancellation cancels the supplied token source, and Retry passes the same
 * action to the injected enqueue function and returns its IFuture.
 */
using System;
using System.Collections.Generic;
using System.Threading;

namespace Actions;

internal class RunningAction : IRunningAction
{
    private readonly CancellationTokenSource _cancellationTokenSource;
    private readonly IAction _action;
    private readonly Func<IAction, IFuture> _retryEnqueue;

    internal Promise Promise { get; } = new();

    public RunningAction(
        IAction action,
        CancellationTokenSource cancellationTokenSource,
        Func<IAction, IFuture> retryEnqueue)
    {
        _cancellationTokenSource = cancellationTokenSource;
        _action = action;
        _retryEnqueue = retryEnqueue;

        Message = action.Message;
        Progress = action.Progress;
        Targets = action.Targets;
    }

    public IMessage Message { get; }
    public IProgress Progress { get; }

    public IEnumerable<object> Targets { get; }

    IPromise IRunningAction.Promise => Promise;

    public void RequestCancellation()
        => _cancellationTokenSource.Cancel();
    public bool CanRetry(Exception exception)
        => (_action as IActionRetryable)?.CanRetry(exception) ?? false;

    public IFuture Retry()
        => _retryEnqueue.Invoke(_action);
}
