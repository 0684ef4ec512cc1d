/*
 * Lets an action decide for each exception whether a retry is allowed; RunningAction queries it.
 */
using System;

namespace Actions;

public interface IActionRetryable
{
    bool CanRetry(Exception exception);
}
