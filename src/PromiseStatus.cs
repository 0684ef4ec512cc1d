namespace Actions;

/// <summary>
/// Internal; unlike ProgressState it records Succeeded and Cancelled outcomes.
/// </summary>
internal enum PromiseStatus
{
    Running,
    Succeeded,
    Cancelled,
    Faulted
}
