/*
 * Fluent setup for delegate actions: the queue extension starts a builder, and the With methods
 * store settings. Enqueue then turns those settings into a DelegateAction and queues it with the
 * minimum duration.
 */
using System;
using System.Collections.Generic;

namespace Actions
{
    public static class DelegateActionBuilderQueueExtensions
    {
        public static DelegateActionBuilder DelegateAction(this IActionsQueue queue, Action<IActionContext> action)
        {
            return new DelegateActionBuilder(queue, action);
        }
    }

    public class DelegateActionBuilder
    {
        private readonly IActionsQueue _queue;
        private readonly Action<IActionContext> _action;
        private string _messageTitle;
        private string _messageTitleShort;
        private string _errorTitle;
        private TimeSpan _minimumDuration;
        private readonly List<object> _targets = new List<object>();
        /// <summary>
        /// By default no exception is retryable.
        /// </summary>
        private Func<Exception, bool> _isRetryablePredicate = _ => false;

        internal DelegateActionBuilder(IActionsQueue queue, Action<IActionContext> action)
        {
            _queue = queue;
            _action = action;
        }

        /// <summary>
        /// Calls add up: WithTargets(a) followed by WithTargets(b, c) gives three targets.
        /// </summary>
        public DelegateActionBuilder WithTargets(params object[] targets)
        {
            _targets.AddRange(targets);
            return this;
        }

        /// <summary>
        /// A given titleShort sets the short title; without one, a short title from
        /// WithMessageTitleShort stays.
        /// </summary>
        public DelegateActionBuilder WithMessageTitle(string title, string titleShort = null)
        {
            _messageTitle = title;
            if (titleShort != null)
                _messageTitleShort = titleShort;
            return this;
        }

        public DelegateActionBuilder WithMessageTitleShort(string titleShort)
        {
            _messageTitleShort = titleShort;
            return this;
        }

        public DelegateActionBuilder WithErrorTitle(string title)
        {
            _errorTitle = title;
            return this;
        }

        /// <summary>
        /// Left at zero, the queue adds no padding to the run.
        /// </summary>
        public DelegateActionBuilder WithMinimumDuration(TimeSpan minimumDuration)
        {
            _minimumDuration = minimumDuration;
            return this;
        }

        /// <summary>
        /// The predicate replaces any earlier one; it is not combined with it.
        /// </summary>
        public DelegateActionBuilder IsRetryable(Func<Exception, bool> predicate)
        {
            _isRetryablePredicate = predicate;
            return this;
        }

        /// <summary>
        /// Each call builds and queues a new action from the current settings, with its own copy of
        /// the targets, so one builder can queue several actions.
        /// </summary>
        public IFuture Enqueue()
        {
            // A null message title gives a null Title, since the message builder passes null
            // through.
            DelegateAction action = new DelegateAction(_action, _messageTitle, _messageTitleShort, _errorTitle, _isRetryablePredicate, _targets.ToArray());
            return _queue.Enqueue(action, _minimumDuration);
        }
    }
}
