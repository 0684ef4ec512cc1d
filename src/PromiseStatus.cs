/*
 * Internal enum naming a pending status and three outcomes: succeeded, cancelled, faulted.
 */
namespace Actions;

internal enum PromiseStatus
{
    Pending,
    Succeeded,
    Cancelled,
    Faulted
}
