/*
 * Base for actions. Each instance owns its own Message and Progress, which IAction hands out only
 * as interfaces, so only subclasses can edit them. It also keeps the targets it was given, and
 * subclasses supply Run.
 */
using System.Collections.Generic;

namespace Actions
{
    public abstract class ActionBase : IAction
    {
        protected ActionBase() : this(new object[0]) { }
        protected ActionBase(object target) : this(new object[] { target }) { }

        protected Message Message { get; } = new Message();
        protected Progress Progress { get; } = new Progress();

        protected ActionBase(IEnumerable<object> targets)
        {
            Targets = targets;
        }

        public IEnumerable<object> Targets { get; }

        IMessage IAction.Message => Message;
        IProgress IAction.Progress => Progress;

        public abstract void Run(IActionContext actionContext);
    }
}
