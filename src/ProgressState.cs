/*
 * Lists the four states a progress report can be in, including faulted.
 */
namespace Actions;

public enum ProgressState
{
    Indeterminate,
    Running,
    Paused,
    Faulted
}
