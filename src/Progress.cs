/*
 * Tracks the observable progress of an action: the current and maximum values give a fraction, and
 * the state drives a TimeRemainingFactory. State changes start, stop or reset the estimator, and
 * value changes feed it the new fraction. Each new estimate the estimator raises is copied into
 * EstimatedTimeRemaining.
 */
using System;
using System.ComponentModel;

namespace Actions
{
    public class Progress : NotifyPropertyChanged, IProgress
    {
        private readonly TimeRemainingFactory _estimatedTimeRemainingHelper;
        private double _maximumValue;
        private double _currentValue;
        private TimeSpan? _estimatedTimeRemaining;
        private ProgressState _state;

        public Progress()
        {
            // The estimator lives as long as this object and is fed only by the setters below.
            _estimatedTimeRemainingHelper = new TimeRemainingFactory();
            _estimatedTimeRemainingHelper.PropertyChanged += EstimatedTimeRemaining_PropertyChanged;
        }

        private void EstimatedTimeRemaining_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Only the estimator's Value change is copied; its other notifications are ignored.
            if (e.PropertyName == nameof(TimeRemainingFactory.Value))
                EstimatedTimeRemaining = _estimatedTimeRemainingHelper.Value;
        }

        public double MaximumValue
        {
            get
            {
                return _maximumValue;
            }
            set
            {
                // Changing either bound changes ScalarValue, which is announced and fed to the
                // estimator; the estimator ignores it unless the state is Running.
                if (Set(ref _maximumValue, value))
                {
                    OnPropertyChanged(nameof(ScalarValue));
                    _estimatedTimeRemainingHelper.Update(ScalarValue);
                }
            }
        }

        public double CurrentValue
        {
            get
            {
                return _currentValue;
            }
            set
            {
                if (Set(ref _currentValue, value))
                {
                    OnPropertyChanged(nameof(ScalarValue));
                    _estimatedTimeRemainingHelper.Update(ScalarValue);
                }
            }
        }

        public double ScalarValue
        {
            get
            {
                // A zero maximum gives 0 instead of dividing. The fraction is not clamped, e.g. 30
                // of 120 gives 0.25 and 150 of 120 gives 1.25.
                if (_maximumValue == 0)
                    return 0;
                return _currentValue / _maximumValue;
            }
        }

        public TimeSpan? EstimatedTimeRemaining
        {
            get
            {
                return _estimatedTimeRemaining;
            }
            set
            {
                Set(ref _estimatedTimeRemaining, value);
            }
        }

        public ProgressState State
        {
            get { return _state; }
            set
            {
                // Faulted is final: any later value other than Faulted throws, while setting
                // Faulted again is a no-op because Set sees no change.
                if (_state == ProgressState.Faulted && value != ProgressState.Faulted)
                    throw new ArgumentException(string.Format("Progress can't change state from {0}.", ProgressState.Faulted));
                if (Set(ref _state, value))
                {
                    // State now holds the new value. Paused and Faulted bank the running time,
                    // Indeterminate discards all timing, and Running starts a new span; any other
                    // state leaves the estimator alone.
                    switch (State)
                    {
                        case ProgressState.Paused:
                        case ProgressState.Faulted:
                            _estimatedTimeRemainingHelper.Stop();
                            break;
                        case ProgressState.Indeterminate:
                            _estimatedTimeRemainingHelper.Reset();
                            break;
                        case ProgressState.Running:
                            _estimatedTimeRemainingHelper.Start();
                            break;
                    }
                }
            }
        }
    }
}
