/*
 * Base for observable types: Set stores a new value and raises PropertyChanged only when the value
 * differs.
 */
using System.Runtime.CompilerServices;
using System.ComponentModel;

namespace Actions
{
    public abstract class NotifyPropertyChanged : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;

        protected void OnPropertyChanged(string propertyName)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        /// <summary>
        /// Returns whether the value changed, so callers can do follow-up work only on a real
        /// change; equality uses Equals, and two nulls count as equal.
        /// </summary>
        protected virtual bool Set<T>(ref T oldValue, T newValue, [CallerMemberName] string propertyName = null)
        {
            if (oldValue == null ? newValue == null : oldValue.Equals(newValue))
                return false;

            oldValue = newValue;
            if (propertyName != null)
                OnPropertyChanged(propertyName);
            return true;
        }
    }
}
