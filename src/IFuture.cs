/*
 * Registers a callback that receives the IRunningAction, and returns IFuture so registrations can
 * chain.
 */
using System;

namespace Actions;

public interface IFuture
{
    IFuture WhenStarted(Action<IRunningAction> callback);
}
