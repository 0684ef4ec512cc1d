using System.Threading.Tasks;

namespace Actions;

/// <summary>
/// Describes how action progress is made visible to the user.
/// </summary>
public interface IActionUI
{
    void Show(IRunningAction action);

    /// <summary>
    /// Asks the user whether to retry; the answer arrives asynchronously.
    /// </summary>
    Task<bool> ConfirmRetry(string title, string message, string details);
}
