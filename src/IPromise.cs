/*
 * Registers callbacks for success, for a fault with its exception, for finishing, and for
 * cancellation.
 */
using System;

namespace Actions;

public interface IPromise
{
    void WhenSucceeded(Action callback);
    void WhenFaulted(Action<Exception> callback);
    void WhenFinished(Action callback);
    void WhenCancelled(Action callback);
}
