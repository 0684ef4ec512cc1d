/*
 * Estimates the remaining time from the fraction done and the running time summed over Start/Stop
 * spans, and publishes it through Value with PropertyChanged. Estimates begin after 5 s of running
 * time and come at most every 5 s. Each one is rounded up to a multiple of 5 s.
 */
using System;

namespace Actions
{
    class TimeRemainingFactory : NotifyPropertyChanged
    {
        private static readonly TimeSpan _delayBeforeFirstRemainingEstimate = TimeSpan.FromSeconds(5);
        private static readonly TimeSpan _delayBetweenRemainingEstimates = TimeSpan.FromSeconds(5);
        private static readonly int _secondsRoundTo = 5;
        private DateTime? _lastRemainingEstimateTimestamp;
        private TimeSpan? _accumulatedTime;

        public void Start()
        {
            _startTime = DateTime.UtcNow;
        }

        public void Stop()
        {
            if (_startTime != null)
            {
                // The running span is added to the time accumulated before it.
                _accumulatedTime = (_accumulatedTime ?? TimeSpan.Zero) + (DateTime.UtcNow - _startTime);
                _startTime = null;
            }
        }

        public void Reset()
        {
            // Value is left as it is; only the timing starts over.
            _lastRemainingEstimateTimestamp = null;
            _accumulatedTime = null;
            _startTime = null;
        }

        private DateTime? _startTime;
        private TimeSpan? _value;

        public TimeSpan? Value
        {
            get { return _value; }
            private set { Set(ref _value, value); }
        }

        public void Update(double elapsedValue)
        {
            // Nothing happens while stopped, so updates made during a pause or before Start are
            // dropped.
            if (_startTime == null)
                return;

            if (elapsedValue == 0)
                return;//Division by zero

            DateTime now = DateTime.UtcNow;

            TimeSpan elapsedTime = now - _startTime.Value;
            if (_accumulatedTime.HasValue)
                elapsedTime += _accumulatedTime.Value;

            if (elapsedTime < _delayBeforeFirstRemainingEstimate)
                return;//Don't show estimate remaining time right after progress started.

            // Before the first estimate the timestamp is null, so the difference is null and the
            // comparison is false, which lets the first estimate through.
            if ((now - _lastRemainingEstimateTimestamp) < _delayBetweenRemainingEstimates)
                return;//Don't update remaining too fast. It becomes unreadable.
            _lastRemainingEstimateTimestamp = now;

            // The elapsed time covers every running span, so a pause doesn't restart the estimate.
            long elapsedSecs = (long)elapsedTime.TotalSeconds;

            // elapsedValue is the fraction done; e.g. 33 s at 0.4 gives 82 s total and 49 s
            // remaining, which is rounded up below to 50 s.
            long estimatedTotalSecs = (long)(elapsedSecs / elapsedValue);
            // This is zero only when the fraction exceeds the elapsed seconds. The timestamp is
            // already updated, so this case still counts against the next 5 s.
            if (estimatedTotalSecs == 0)
                return;

            long estimatedRemainingSecs = estimatedTotalSecs - elapsedSecs;

            // round
            estimatedRemainingSecs = estimatedRemainingSecs + (_secondsRoundTo - 1);
            estimatedRemainingSecs -= estimatedRemainingSecs % _secondsRoundTo;

            Value = TimeSpan.FromSeconds(estimatedRemainingSecs);
        }
    }
}
