/*
 * A one-shot start signal. Callbacks registered before OnStarted are stored, and OnStarted runs
 * them in registration order outside the lock. Callbacks registered afterwards run at once on the
 * caller's thread with the stored running action. A second OnStarted throws.
 */
using System;
using System.Collections.Generic;

namespace Actions
{
    internal class Future : IFuture
    {
        private readonly object _lock = new object();
        private readonly List<Action<IRunningAction>> _callbacks = new List<Action<IRunningAction>>();
        private IRunningAction _action;

        public IFuture WhenStarted(Action<IRunningAction> callback)
        {
            lock (_lock)
            {
                if (_action == null)
                {
                    _callbacks.Add(callback);
                    return this;
                }
            }

            // _action is only ever set once, so the value read here is the started action.
            callback(_action);
            return this;
        }

        internal void OnStarted(IRunningAction action)
        {
            List<Action<IRunningAction>> callbacksCopy = new List<Action<IRunningAction>>();
            lock (_lock)
            {
                if (_action != null)
                    throw new InvalidOperationException("Already started.");

                _action = action;

                callbacksCopy.AddRange(_callbacks);
                _callbacks.Clear();
            }

            foreach (Action<IRunningAction> callback in callbacksCopy)
                callback(action);
        }
    }
}
