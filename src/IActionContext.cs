/*
 * Bundles the UI handle and cancellation token that IAction.Run receives.
 */
using System.Threading;

namespace Actions;

public interface IActionContext
{
    IActionUI ActionUI { get; }
    CancellationToken CancellationToken { get; }
}
