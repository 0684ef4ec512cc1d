/*
 * Tests TimeRemainingFormatter. ToString with no format, with "T" or with an unknown format gives
 * the long form, "t" gives the short form, and null gives null. It also works as a format provider
 * for string.Format, where it leaves arguments that are not TimeSpans alone. The two theories fix
 * which units each form keeps for a given span.
 */
using System;
using Xunit;

namespace Actions.Tests
{
    public class TimeRemainingFormatterTests
    {
        [Fact]
        public void Formatter_GivesTheLongFormByDefault_TheShortFormForT_AndServesStringFormat()
        {
            TimeSpan ninetyMinutes = TimeSpan.FromMinutes(90);

            Assert.Equal("1 hour 30 minutes remaining", TimeRemainingFormatter.ToString(ninetyMinutes));
            Assert.Equal("1 hour 30 minutes remaining", TimeRemainingFormatter.ToString(ninetyMinutes, "T"));
            Assert.Equal("1 hours 30 minutes remaining", TimeRemainingFormatter.ToString(ninetyMinutes, "t"));
            Assert.Equal("1 hour 30 minutes remaining", TimeRemainingFormatter.ToString(ninetyMinutes, "x"));
            Assert.Null(TimeRemainingFormatter.ToString(null));
            // As a provider, {0:t} gets the short form, plain {0} the long form, and the integer
            // 42 is formatted as usual.
            Assert.Equal("1 hours 30 minutes remaining / 1 hour 30 minutes remaining / 42",
                string.Format(new TimeRemainingFormatter(), "{0:t} / {0} / {1}", ninetyMinutes, 42));
        }

        [Theory]
        [InlineData(1, 0, 0, 0, "1 day remaining")]
        [InlineData(1, 5, 0, 0, "1 day 5 hours remaining")]
        [InlineData(3, 5, 0, 0, "3 days remaining")]
        [InlineData(0, 1, 5, 0, "1 hour remaining")]
        [InlineData(0, 1, 20, 0, "1 hour 20 minutes remaining")]
        [InlineData(0, 2, 20, 0, "2 hours remaining")]
        [InlineData(0, 0, 1, 5, "1 minute remaining")]
        [InlineData(0, 0, 1, 10, "1 minute 10 seconds remaining")]
        [InlineData(0, 0, 3, 10, "3 minutes remaining")]
        [InlineData(0, 0, 0, 45, "45 seconds remaining")]
        public void ToLongString_ShowsTheLargestUnits(int days, int hours, int minutes, int seconds, string expected)
        {
            Assert.Equal(expected, TimeRemainingFormatter.ToLongString(new TimeSpan(days, hours, minutes, seconds)));
        }

        [Theory]
        [InlineData(1, 3, 0, 0, "1 days 3 hours remaining")]
        [InlineData(2, 0, 30, 0, "2 days remaining")]
        [InlineData(0, 2, 0, 30, "2 hours remaining")]
        [InlineData(0, 0, 2, 5, "2 minutes 5 seconds remaining")]
        [InlineData(0, 0, 3, 0, "3 minutes remaining")]
        [InlineData(0, 0, 0, 45, "45 seconds remaining")]
        public void ToShortString_ShowsAtMostTwoUnits(int days, int hours, int minutes, int seconds, string expected)
        {
            Assert.Equal(expected, TimeRemainingFormatter.ToShortString(new TimeSpan(days, hours, minutes, seconds)));
        }
    }
}
