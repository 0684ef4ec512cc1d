/*
 * Tests Progress. ScalarValue is CurrentValue over MaximumValue. The time estimate counts only the
 * time spent in Running. Faulted is a state that cannot be left. The first test sleeps for six
 * real seconds, so its estimate is built from measured time.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using Xunit;

namespace Actions.Tests
{
    public class ProgressTests
    {
        [Fact]
        public void Progress_EstimatesTimeRemainingFromAllRunningSpans_RoundedUpToFiveSeconds()
        {
            // With MaximumValue at 100, CurrentValue 25 gives ScalarValue 0.25.
            Progress progress = new Progress { MaximumValue = 100 };
            List<string> changed = new List<string>();
            progress.PropertyChanged += (sender, e) => changed.Add(e.PropertyName);

            progress.State = ProgressState.Running;
            Thread.Sleep(TimeSpan.FromSeconds(3));
            progress.CurrentValue = 25;
            Assert.Equal(0.25, progress.ScalarValue);
            Assert.Contains("ScalarValue", changed);
            Assert.Null(progress.EstimatedTimeRemaining);
            // Pausing and then resuming right away adds no running time, so only the two
            // three-second sleeps count toward the six seconds.
            progress.State = ProgressState.Paused;
            progress.State = ProgressState.Running;
            Thread.Sleep(TimeSpan.FromSeconds(3));
            progress.State = ProgressState.Paused;
            progress.State = ProgressState.Running;
            progress.CurrentValue = 50;

            // 6 s elapsed at one half: 12 s in all, 6 s left, rounded up to 10 s.
            Assert.Equal(TimeSpan.FromSeconds(10), progress.EstimatedTimeRemaining);
            // The estimate is raised after the CurrentValue change, as the last event.
            Assert.Equal("EstimatedTimeRemaining", changed[changed.Count - 1]);
        }

        [Fact]
        public void Faulted_IsFinal()
        {
            Progress progress = new Progress { State = ProgressState.Faulted };

            // Setting Faulted again is accepted; moving to any other state throws and leaves the
            // state unchanged.
            progress.State = ProgressState.Faulted;

            Assert.Throws<ArgumentException>(() => progress.State = ProgressState.Running);
            Assert.Equal(ProgressState.Faulted, progress.State);
        }
    }
}
