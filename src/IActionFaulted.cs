/*
 * Declares a callback that receives the exception for a faulted outcome.
 */
using System;

namespace Actions;

public interface IActionFaulted
{
    void WhenFaulted(Exception exception);
}
