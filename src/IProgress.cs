/*
 * Exposes observable progress: maximum, current and scalar values, an optional remaining-time
 * estimate, and a state.
 */
using System;
using System.ComponentModel;

namespace Actions;

public interface IProgress : INotifyPropertyChanged
{
    double MaximumValue { get; }
    double CurrentValue { get; }
    double ScalarValue { get; }
    TimeSpan? EstimatedTimeRemaining { get; }
    ProgressState State { get; }
}
