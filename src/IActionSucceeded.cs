/*
 * Declares a parameterless WhenSucceeded callback for the success outcome.
 */
namespace Actions;

public interface IActionSucceeded
{
    void WhenSucceeded();
}
