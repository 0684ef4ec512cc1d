/*
 * Wraps a delegate as an action. The message shows the given titles and a please-wait content, a
 * fault replaces it with the error title and the exception text, and the given predicate decides
 * whether to retry.
 */
using System;

namespace Actions
{
    class DelegateAction : ActionBase, IActionFaulted, IActionRetryable
    {
        private readonly Action<IActionContext> _runCallback;
        private readonly string _errorTitle;
        private readonly Func<Exception, bool> _isRetryablePredicate;

        public DelegateAction(Action<IActionContext> runCallback, string messageTitle, string messageTitleShort, string errorTitle, Func<Exception, bool> isRetryablePredicate, params object[] targets)
            : base(targets)
        {
            _runCallback = runCallback;
            _errorTitle = errorTitle;
            _isRetryablePredicate = isRetryablePredicate;

            Message.Build()
                .Title(messageTitle)
                .TitleShort(messageTitleShort)
                .Content(Properties.Resources.PleaseWaitMessage);
        }

        public override void Run(IActionContext context)
        {
            _runCallback(context);
        }

        public void WhenFaulted(Exception exception)
        {
            // Build clears every field first, so after a fault the short title and details are
            // null.
            Message.Build()
                .Title(_errorTitle)
                .Content(exception.Message);
        }

        public bool CanRetry(Exception exception)
        {
            return _isRetryablePredicate(exception);
        }
    }
}
