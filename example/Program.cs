/*
 * Runs three actions on one ActionsQueue and prints how each one goes on the console. Main
 * subscribes to ActionQueued before it enqueues anything. Each queued action adds one to a
 * countdown, is handed to ConsoleActionUI.Show once it starts, and signals the countdown when it
 * finishes. Show prints the action's message and progress changes and its outcome. A faulted
 * action whose exception allows retry prompts on the console and, on a yes, is retried. Printing
 * and prompting share one lock, so a prompt and its answer are not split by lines from other
 * actions' threads.
 */
using System;
using System.ComponentModel;
using System.IO;
using System.Threading;
using System.Threading.Tasks;
using Actions;

namespace Example
{
    /// <summary>
    /// The caller's UI: prints each shown action's message and progress changes, its time
    /// remaining, and how it ended; asks on the console whether to retry a failed action.
    /// </summary>
    class ConsoleActionUI : IActionUI
    {
        /// <summary>
        /// Held by Print and by the whole of a retry prompt, including the wait on ReadLine, so
        /// output from actions running on other threads cannot land between a prompt and its
        /// answer.
        /// </summary>
        private readonly object _consoleLock = new object();

        public void Show(IRunningAction action)
        {
            // The prefix falls back to Title when TitleShort is null, and it is taken once, so
            // later Build calls on the message do not rename the action's lines.
            string name = action.Message.TitleShort ?? action.Message.Title;
            Print(name, "started: " + action.Message.Title + " - " + action.Message.Content);
            // The handler reads the changed property through reflection on IMessage by the event's
            // property name, so it prints the current value of any message field.
            action.Message.PropertyChanged += (sender, e) =>
            {
                // Build clears every field before it sets the new ones; the cleared ones are not printed.
                object value = typeof(IMessage).GetProperty(e.PropertyName).GetValue(action.Message);
                if (value != null)
                    Print(name, e.PropertyName + ": " + value);
            };
            action.Progress.PropertyChanged += (sender, e) => PrintProgress(name, action.Progress, e);

            action.Promise.WhenSucceeded(() => Print(name, "succeeded"));
            action.Promise.WhenCancelled(() => Print(name, "cancelled"));
            // On a fault, the code prints first and then asks only if the action accepts this
            // exception. Result blocks this callback until the console answer arrives, and Retry
            // runs only on a yes. The prompt shows the message as it stands at that point.
            action.Promise.WhenFaulted(e =>
            {
                Print(name, "faulted: " + e.Message);
                if (action.CanRetry(e) && ConfirmRetry(action.Message.Title, action.Message.Content, action.Message.Details).Result)
                    action.Retry();
            });
            action.Promise.WhenFinished(() => Print(name, "finished"));
        }

        public Task<bool> ConfirmRetry(string title, string message, string details)
        {
            // ReadLine blocks, so it runs on a pool thread and the caller receives a Task; Show
            // waits on it through Result.
            return Task.Run(() =>
            {
                lock (_consoleLock)
                {
                    Console.Write("{0}: {1} Retry? [y/N] ", title, message);
                    string answer = Console.ReadLine();
                    // ReadLine gives null when input has ended. The newline closes the prompt
                    // line, and a null answer counts as no.
                    if (answer == null)
                        Console.WriteLine();
                    // Only y or Y, after trimming whitespace, counts as yes; an empty line gives
                    // the default no shown as [y/N].
                    return answer != null && answer.Trim().Equals("y", StringComparison.OrdinalIgnoreCase);
                }
            });
        }

        private void PrintProgress(string name, IProgress progress, PropertyChangedEventArgs e)
        {
            // Some progress changes are printed in a readable form: the estimate goes through
            // TimeRemainingFormatter's long form, so 90 minutes prints as "1 hour 30 minutes
            // remaining". ScalarValue prints as a whole percentage in the current culture, so 0.25
            // shows as 25 percent. CurrentValue is skipped because ScalarValue already reports the
            // same step.
            if (e.PropertyName == nameof(IProgress.EstimatedTimeRemaining))
                Print(name, TimeRemainingFormatter.ToString(progress.EstimatedTimeRemaining));
            else if (e.PropertyName == nameof(IProgress.ScalarValue))
                Print(name, string.Format("{0:P0}", progress.ScalarValue));
            else if (e.PropertyName != nameof(IProgress.CurrentValue))
                Print(name, e.PropertyName + ": " + typeof(IProgress).GetProperty(e.PropertyName).GetValue(progress));
        }

        private void Print(string name, string text)
        {
            lock (_consoleLock)
                Console.WriteLine("[{0}] {1}", name, text);
        }
    }

    /// <summary>
    /// A long action that reports its progress: sixteen steps of half a second.
    /// </summary>
    class ImportAction : ActionBase
    {
        public ImportAction()
        {
            // Build clears every field it is not given, so Details ends up null here.
            Message.Build().Title("Importing records").TitleShort("Import").Content("Reading the records.");
        }

        public override void Run(IActionContext actionContext)
        {
            // MaximumValue is set before the first step, so each step adds one sixteenth to
            // ScalarValue: step 4 gives 0.25. Setting State to Running starts the timing that the
            // time estimate is based on.
            Progress.MaximumValue = 16;
            Progress.State = ProgressState.Running;
            for (int step = 1; step <= 16; step++)
            {
                // The check runs before every step, so cancellation takes effect within half a
                // second. It throws for the context's own token, which the queue reports as
                // cancelled rather than faulted.
                actionContext.CancellationToken.ThrowIfCancellationRequested();
                Thread.Sleep(500);
                Progress.CurrentValue = step;
            }
        }
    }

    class Program
    {
        static void Main(string[] args)
        {
            ConsoleActionUI ui = new ConsoleActionUI();
            ActionsQueue queue = new ActionsQueue(ui);
            // Counts the actions not yet finished; the one held here is let go once all are enqueued.
            CountdownEvent unfinished = new CountdownEvent(1);
            // The handler is attached before any Enqueue, so no action is missed. AddCount runs
            // while the held initial count is still in place, which keeps the countdown above
            // zero, where AddCount would throw.
            queue.ActionQueued += (sender, e) =>
            {
                unfinished.AddCount();
                e.Future.WhenStarted(action =>
                {
                    ui.Show(action);
                    action.Promise.WhenFinished(() => unfinished.Signal());
                });
            };

            // The run takes 300 ms, but the minimum duration keeps the action going for at least 2
            // s before it succeeds.
            queue.DelegateAction(ctx => Thread.Sleep(300))
                .WithMessageTitle("Saving settings")
                .WithMinimumDuration(TimeSpan.FromSeconds(2))
                .Enqueue();

            queue.Enqueue(new ImportAction());

            // The lambda captures attempts, so the first run throws and a retried run, if the user
            // answers y, succeeds.
            int attempts = 0;
            queue.DelegateAction(ctx =>
                {
                    if (++attempts == 1)
                        throw new IOException("The server did not answer.");
                })
                .WithMessageTitle("Uploading report")
                .WithErrorTitle("Upload failed")
                .IsRetryable(e => e is IOException)
                .Enqueue();

            // Lets go of the initial count; Wait then returns once every action that was shown has
            // signalled its finish.
            unfinished.Signal();
            unfinished.Wait();
        }
    }
}
