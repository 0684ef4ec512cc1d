/*
 * Carries what a running action receives from the queue: the UI to report through and the token
 * that cancels that run.
 */
using System.Threading;

namespace Actions
{
    internal class ActionContext : IActionContext
    {
        public ActionContext(IActionUI actionUI, CancellationToken cancellationToken)
        {
            ActionUI = actionUI;
            CancellationToken = cancellationToken;
        }

        public IActionUI ActionUI { get; }
        public CancellationToken CancellationToken { get; }
    }
}
