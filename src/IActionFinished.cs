/*
 * Declares a parameterless WhenFinished callback with no result or exception.
 */
namespace Actions;

public interface IActionFinished
{
    void WhenFinished();
}
