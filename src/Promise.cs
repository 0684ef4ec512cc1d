/*
 * Records how a run completed. It moves once from Pending to Succeeded, Cancelled or Faulted, and
 * a second move throws InvalidOperationException. OnFinished needs one of those three states,
 * leaves the status unchanged and runs the finished callbacks. Each On method copies and clears
 * its callback list under the lock, then runs the copies afterwards in registration order. Each
 * When method runs its callback at once, inside the lock, if the matching state has been reached,
 * and otherwise stores it.
 */
using System;
using System.Collections.Generic;

namespace Actions
{
    internal class Promise : IPromise
    {
        private readonly object _lock = new object();
        private readonly List<Action> _cancelledCallbacks = new List<Action>();
        private readonly List<Action<Exception>> _faultedCallbacks = new List<Action<Exception>>();
        private readonly List<Action> _finishedCallbacks = new List<Action>();
        private readonly List<Action> _succeededCallbacks = new List<Action>();
        private PromiseStatus _status;
        /// <summary>
        /// Kept so that a faulted callback registered after the fault still receives the exception.
        /// </summary>
        private Exception _exception;

        internal void OnCancelled()
        {
            List<Action> callbacksCopy = new List<Action>();
            lock (_lock)
            {
                // Only a pending promise can settle; e.g. OnCancelled after OnSucceeded throws and
                // runs nothing.
                if (_status != PromiseStatus.Pending)
                    throw new InvalidOperationException();

                _status = PromiseStatus.Cancelled;

                callbacksCopy.AddRange(_cancelledCallbacks);
                _cancelledCallbacks.Clear();
            }

            // An exception from one callback skips the ones after it, which were already removed
            // from the list.
            foreach (Action callback in callbacksCopy)
                callback();
        }

        internal void OnFaulted(Exception exception)
        {
            List<Action<Exception>> callbacksCopy = new List<Action<Exception>>();
            lock (_lock)
            {
                if (_status != PromiseStatus.Pending)
                    throw new InvalidOperationException();

                _status = PromiseStatus.Faulted;
                _exception = exception;

                callbacksCopy.AddRange(_faultedCallbacks);
                _faultedCallbacks.Clear();
            }

            foreach (Action<Exception> callback in callbacksCopy)
                callback(exception);
        }

        internal void OnFinished()
        {
            List<Action> callbacksCopy = new List<Action>();
            lock (_lock)
            {
                // Calling it before a terminal state throws; a later call still passes but finds
                // no callbacks left to run.
                if (_status != PromiseStatus.Succeeded && _status != PromiseStatus.Cancelled && _status != PromiseStatus.Faulted)
                    throw new InvalidOperationException();

                callbacksCopy.AddRange(_finishedCallbacks);
                _finishedCallbacks.Clear();
            }

            foreach (Action callback in callbacksCopy)
                callback();
        }

        internal void OnSucceeded()
        {
            List<Action> callbacksCopy = new List<Action>();
            lock (_lock)
            {
                if (_status != PromiseStatus.Pending)
                    throw new InvalidOperationException();

                _status = PromiseStatus.Succeeded;

                callbacksCopy.AddRange(_succeededCallbacks);
                _succeededCallbacks.Clear();
            }

            foreach (Action callback in callbacksCopy)
                callback();
        }

        public void WhenSucceeded(Action callback)
        {
            lock (_lock)
            {
                if (_status == PromiseStatus.Succeeded)
                {
                    callback();
                    return;
                }

                // Stored callbacks whose state is never reached stay in their list and never run,
                // e.g. a success callback on a promise that faults.
                _succeededCallbacks.Add(callback);
            }
        }

        public void WhenFinished(Action callback)
        {
            lock (_lock)
            {
                // Finished counts as soon as a terminal state is set, even before OnFinished has
                // run.
                if (_status == PromiseStatus.Succeeded || _status == PromiseStatus.Cancelled || _status == PromiseStatus.Faulted)
                {
                    callback();
                    return;
                }

                _finishedCallbacks.Add(callback);
            }
        }

        public void WhenCancelled(Action callback)
        {
            lock (_lock)
            {
                if (_status == PromiseStatus.Cancelled)
                {
                    callback();
                    return;
                }

                _cancelledCallbacks.Add(callback);
            }
        }

        public void WhenFaulted(Action<Exception> callback)
        {
            lock (_lock)
            {
                if (_status == PromiseStatus.Faulted)
                {
                    callback(_exception);
                    return;
                }

                _faultedCallbacks.Add(callback);
            }
        }
    }
}
