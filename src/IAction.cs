/*
 * Declares work that exposes a message, progress and targets, and runs with a context.
 */
using System.Collections.Generic;

namespace Actions;

public interface IAction
{
    IMessage Message { get; }
    IProgress Progress { get; }
    IEnumerable<object> Targets { get; }

    void Run(IActionContext context);
}
