/*
 * Declares a parameterless WhenCancelled callback, separate from the other outcome interfaces.
 */
namespace Actions;

public interface IActionCancelled
{
    void WhenCancelled();
}
