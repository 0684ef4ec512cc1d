/*
 * Exposes title, short title, content and details text, with change notification.
 */
using System.ComponentModel;

namespace Actions;

public interface IMessage : INotifyPropertyChanged
{
    string Title { get; }
    string TitleShort { get; }
    string Content { get; }
    string Details { get; }
}
