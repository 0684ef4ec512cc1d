using System;
using System.Collections.Generic;

namespace Actions;

/// <summary>Tracks state and progress of an asynchronous action.</summary>
public interface IRunningAction
{
    IMessage Message { get; }
    IProgress Progress { get; }
    IEnumerable<object> Targets { get; }
    IPromise Promise { get; }

    void RequestCancellation();
    bool CanRetry(Exception exception);
    /// <summary>
    /// Enqueues the same action again and returns a new future for it.
    /// </summary>
    IFuture Retry();
}
