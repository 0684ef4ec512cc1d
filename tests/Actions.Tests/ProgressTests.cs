using System;
using System.Collections.Generic;
using System.Threading;
using Xunit;

namespace Actions.Tests
{
    public class ProgressTests
    {
        [Fact]
        public void Progress_EstimatesTimeRemainingAfterFiveSecondsOfRunning_RoundedUpToFiveSeconds()
        {
            Progress progress = new Progress { MaximumValue = 100 };
            List<string> changed = new List<string>();
            progress.PropertyChanged += (sender, e) => changed.Add(e.PropertyName);
            progress.State = ProgressState.Running;

            progress.CurrentValue = 10;
            Assert.Equal(0.1, progress.ScalarValue);
            Assert.Null(progress.EstimatedTimeRemaining);

            Thread.Sleep(TimeSpan.FromSeconds(5.5));
            progress.CurrentValue = 50;

            // 5 s elapsed at one half: 10 s in all, 5 s left.
            Assert.Equal(TimeSpan.FromSeconds(5), progress.EstimatedTimeRemaining);
            Assert.Equal(new[] { "State", "CurrentValue", "CurrentValue", "EstimatedTimeRemaining" }, changed);
        }

        [Fact]
        public void Faulted_IsFinal()
        {
            Progress progress = new Progress { State = ProgressState.Faulted };

            progress.State = ProgressState.Faulted;

            Assert.Throws<ArgumentException>(() => progress.State = ProgressState.Running);
            Assert.Equal(ProgressState.Faulted, progress.State);
        }
    }
}
