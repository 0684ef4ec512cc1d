/*
 * Turns a remaining TimeSpan into localized text from the resources. The long form is built from
 * the TimeSpan components and the short form from the totals. The static methods can be called
 * directly, or an instance can be passed to string.Format as a custom formatter. GetFormat returns
 * the instance, and Format sends TimeSpan arguments to ToString with the placeholder's format. A
 * null remaining time gives null text.
 */
using System;
using Actions.Properties;

namespace Actions
{
    /// <summary>
    /// Formats a remaining TimeSpan as localized text. "T" is the long form, "t" the short one, and
    /// an unknown format falls back to the default format of the value.
    /// </summary>
    public class TimeRemainingFormatter : IFormatProvider, ICustomFormatter
    {
        private const string _defaultFormat = "T";

        public static string ToString(TimeSpan? timeRemaining)
        {
            return ToString(timeRemaining, _defaultFormat);
        }

        public static string ToString(TimeSpan? timeRemaining, string format)
        {
            // A null format gives the long form.
            if (format == null)
                return ToString(timeRemaining, _defaultFormat);
            if (format == "T")
                return ToLongString(timeRemaining);
            else if (format == "t")
                return ToShortString(timeRemaining);
            else
                return ToString(timeRemaining, _defaultFormat);
        }

        public static string ToShortString(TimeSpan? timeRemaining)
        {
            if (timeRemaining == null)
                return null;//hides label: "remaining:"
            else if (timeRemaining.Value.TotalDays >= 1)
            {
                // The totals let the leading unit exceed its usual range. E.g. 1 day 3 h 20 min
                // gives 1 day and 3 hours, dropping the minutes, and 30 h gives 1 day and 6 hours.
                int days = (int)timeRemaining.Value.TotalDays;
                int hours = (int)timeRemaining.Value.TotalHours % 24;
                // A zero second unit is left out, e.g. exactly 2 days uses the days-only text.
                if (hours > 0)
                    return string.Format(Resources.TimeSpan_NumberOfDaysHours, days, hours);
                else
                    return string.Format(Resources.TimeSpan_NumberOfDays, days);
            }
            else if (timeRemaining.Value.TotalHours >= 1)
            {
                int hours = (int)timeRemaining.Value.TotalHours;
                int minutes = (int)timeRemaining.Value.TotalMinutes % 60;
                if (minutes > 0)
                    return string.Format(Resources.TimeSpan_NumberOfHoursMin, hours, minutes);
                else
                    return string.Format(Resources.TimeSpan_NumberOfHours, hours);
            }
            else if (timeRemaining.Value.TotalMinutes >= 1)
            {
                // E.g. 75 s gives 1 minute and 15 seconds, and 120 s gives 2 minutes.
                int minutes = (int)timeRemaining.Value.TotalMinutes;
                int seconds = (int)timeRemaining.Value.TotalSeconds % 60;
                if (seconds > 0)
                    return string.Format(Resources.TimeSpan_NumberOfMinSec, minutes, seconds);
                else
                    return string.Format(Resources.TimeSpan_NumberOfMinutes, minutes);
            }
            else
            {
                // Under a minute, including zero, the whole seconds are shown, e.g. 0.9 s gives 0.
                int seconds = (int)timeRemaining.Value.TotalSeconds;
                return string.Format(Resources.TimeSpan_NumberOfSeconds, seconds);
            }
        }

        /// <summary>
        /// Shows one day alone when the hour component is zero, otherwise one day with those hours.
        /// </summary>
        private static string GetRemainingTimeTextForSingleDay(TimeSpan remainingTime)
        {
            if (remainingTime.Hours == 0)
                return Resources.TimeSpan_OneDay;
            else
                return string.Format(Resources.TimeSpan_OneDayAndHours, remainingTime.Hours);
        }

        private static string GetRemainingTimeTextForMultipleDays(TimeSpan remainingTime)
        {
            // Only the day count is shown; e.g. 3 days 5 h gives 3 days.
            return string.Format(Resources.TimeSpan_Days, remainingTime.Days);
        }

        private static string GetRemainingTimeTextForSeconds(TimeSpan remainingTime)
        {
            return string.Format(Resources.TimeSpan_Seconds, remainingTime.Seconds);
        }

        private static string GetRemainingTimeTextForMultipleMinutes(TimeSpan remainingTime)
        {
            return string.Format(Resources.TimeSpan_Minutes, remainingTime.Minutes);
        }

        private static string GetRemainingTimeTextForSingleMinute(TimeSpan remainingTime)
        {
            // Up to 5 leftover seconds are dropped: 1 min 4 s gives one minute, while 1 min 30 s
            // gives one minute and 30 seconds.
            if (remainingTime.Seconds <= 5)
                return Resources.TimeSpan_OneMinute;
            else
                return string.Format(Resources.TimeSpan_OneMinuteAndSeconds, remainingTime.Seconds);
        }

        private static string GetRemainingTimeTextForMultipleHours(TimeSpan remainingTime)
        {
            return string.Format(Resources.TimeSpan_Hours, remainingTime.Hours);
        }

        private static string GetRemainingTimeTextForSingleHour(TimeSpan remainingTime)
        {
            // Same rule with minutes: 1 h 5 min gives one hour, while 1 h 20 min gives one hour
            // and 20 minutes.
            if (remainingTime.Minutes <= 5)
                return Resources.TimeSpan_OneHour;
            else
                return string.Format(Resources.TimeSpan_OneHourAndMinutes, remainingTime.Minutes);
        }

        /// <summary>
        /// Uses the TimeSpan components, so 2 days or more shows days only, and under a minute shows
        /// seconds only.
        /// </summary>
        public static string ToLongString(TimeSpan? timeRemaining)
        {
            if (timeRemaining == null)
                return null;//hides label: "remaining:"
            // Checks run from the largest component down, and the first one that is 1 or more
            // picks the text. E.g. 0:02:45 gives the 2-minute text, and the seconds are lost.
            if (timeRemaining.Value.Days == 1)
                return GetRemainingTimeTextForSingleDay(timeRemaining.Value);
            else if (timeRemaining.Value.Days >= 2)
                return GetRemainingTimeTextForMultipleDays(timeRemaining.Value);
            else if (timeRemaining.Value.Hours == 1)
                return GetRemainingTimeTextForSingleHour(timeRemaining.Value);
            else if (timeRemaining.Value.Hours >= 2)
                return GetRemainingTimeTextForMultipleHours(timeRemaining.Value);
            else if (timeRemaining.Value.Minutes == 1)
                return GetRemainingTimeTextForSingleMinute(timeRemaining.Value);
            else if (timeRemaining.Value.Minutes >= 2)
                return GetRemainingTimeTextForMultipleMinutes(timeRemaining.Value);
            else
                return GetRemainingTimeTextForSeconds(timeRemaining.Value);
        }

        public string Format(string format, object arg, IFormatProvider formatProvider)
        {
            // Returns null when the given provider is not this instance, and also for arguments
            // that are not a TimeSpan; string.Format then falls back to the argument's own
            // formatting.
            if (!Equals(formatProvider))
                return null;
            // An empty placeholder format, as in {0}, picks the long form.
            if (string.IsNullOrEmpty(format))
                format = _defaultFormat;

            if (arg is TimeSpan)
                return ToString((TimeSpan)arg, format);
            else if (arg is TimeSpan?)
                return ToString((TimeSpan?)arg, format);
            else
                return null;
        }

        public object GetFormat(Type formatType)
        {
            // Returning this for ICustomFormatter is what makes string.Format call Format above.
            if (formatType == typeof(ICustomFormatter))
                return this;
            else
                return null;
        }
    }
}
