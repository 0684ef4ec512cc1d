/*
 * Tests the fluent builder returned by ActionsQueue.DelegateAction. While the action runs, it
 * shows the given titles and the default content. A fault replaces those with the error title and
 * the exception's message. The IsRetryable predicate decides CanRetry, and WithMinimumDuration
 * pads a short run.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Threading;
using Xunit;

namespace Actions.Tests
{
    public class DelegateActionBuilderTests
    {
        [Fact]
        public void DelegateAction_ShowsItsTitles_ThenTheErrorTitleAndMessage_AndRetriesByThePredicate()
        {
            ActionsQueue queue = new ActionsQueue(new TestActionUI());
            ManualResetEventSlim release = new ManualResetEventSlim();

            // Release holds the delegate, so the running message can be checked before the
            // exception is thrown.
            IFuture future = queue.DelegateAction(ctx => { release.Wait(Wait.Timeout); throw new IOException("file is locked"); })
                .WithTargets("a.txt")
                .WithTargets("b.txt")
                .WithMessageTitleShort("Copying")
                .WithMessageTitle("Copying files")
                .WithErrorTitle("Copy failed")
                .IsRetryable(e => e is IOException)
                .Enqueue();
            IRunningAction running = Wait.ForStart(future);

            Assert.Equal(new object[] { "a.txt", "b.txt" }, running.Targets);
            Assert.Equal("Copying files", running.Message.Title);
            Assert.Equal("Copying", running.Message.TitleShort);
            // No content was given, so the message keeps Message's default text.
            Assert.Equal("Please wait a little.", running.Message.Content);

            release.Set();

            Assert.Equal("faulted: file is locked", Wait.ForOutcome(running));
            // After the fault, the error title replaces Title, the exception message becomes
            // Content, and TitleShort is cleared.
            Assert.Equal("Copy failed", running.Message.Title);
            Assert.Null(running.Message.TitleShort);
            Assert.Equal("file is locked", running.Message.Content);
            Assert.True(running.CanRetry(new IOException()));
            Assert.False(running.CanRetry(new InvalidOperationException()));
        }

        [Fact]
        public void DelegateAction_WithShortTitleAndMinimumDuration_ShowsTheShortTitleAndPadsAShortRun()
        {
            ActionsQueue queue = new ActionsQueue(new TestActionUI());
            Stopwatch stopwatch = Stopwatch.StartNew();

            IRunningAction running = Wait.ForStart(queue.DelegateAction(ctx => { })
                .WithMessageTitle("Saving settings", "Saving")
                .WithMinimumDuration(Wait.MinimumTime)
                .Enqueue());
            Assert.Equal("Saving", running.Message.TitleShort);

            Assert.Equal("succeeded", Wait.ForOutcome(running));
            Assert.True(stopwatch.Elapsed >= Wait.PaddedAtLeast, stopwatch.Elapsed.ToString());
            // Without IsRetryable, the action does not allow a retry for any exception.
            Assert.False(running.CanRetry(new IOException()));
        }
    }
}
