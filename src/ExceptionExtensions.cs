/*
 * Tells whether an exception means that the given token was cancelled, so a cancellation from any
 * other token counts as a fault.
 */
using System;
using System.Threading;

namespace Actions
{
    static class ExceptionExtensions
    {
        public static bool IsCancellationFor(this Exception exception, CancellationToken token)
        {
            if (exception is OperationCanceledException operationCanceledException && token == operationCanceledException.CancellationToken && token.IsCancellationRequested)
                return true;

            return false;
        }
    }
}
