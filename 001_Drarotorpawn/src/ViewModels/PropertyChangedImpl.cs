/*
 * Base for view models. It stores a property only when the value changes, then raises
 * PropertyChanged for it and runs an optional callback, which subclasses use to notify computed
 * properties that depend on it.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Runtime.CompilerServices;

namespace drarotor.pawn.ViewModels
{
    public class PropertyChangedImpl : INotifyPropertyChanged, INotifyPropertyChangedImpl
    {
        /// <summary>
        /// Implemented explicitly, so handlers attach through the interface; raising goes through
        /// the private backing event.
        /// </summary>
        event PropertyChangedEventHandler INotifyPropertyChanged.PropertyChanged
        {
            add => _propertyChanged += value;
            remove => _propertyChanged -= value;
        }
        event PropertyChangedEventHandler _propertyChanged;

        void INotifyPropertyChangedImpl.RaisePropertyChanged(string propertyName) => RaisePropertyChanged(propertyName);

        /// <summary>
        /// A null name is sent as an empty string, which INotifyPropertyChanged listeners treat as
        /// all properties changed.
        /// </summary>
        protected virtual void RaisePropertyChanged([CallerMemberName] string propertyName = null) => _propertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName ?? string.Empty));

        protected void RaisePropertiesChanged(params string[] propertyNames)
        {
            // With no names given, the call announces that all properties changed.
            if (propertyNames == null || propertyNames.Length == 0)
                RaisePropertyChanged(null);
            else
            {
                foreach (string propertyName in propertyNames)
                    RaisePropertyChanged(propertyName);
            }
        }

        /// <summary>
        /// Calls VerifyAccess first, then compares with the comparer; when the values are equal
        /// nothing is stored or raised and false is returned.
        /// </summary>
        protected virtual bool Set<T>(ref T storage, T value, IEqualityComparer<T> equalityComparer, [CallerMemberName] string propertyName = null)
        {
            VerifyAccess();
            if (equalityComparer.Equals(storage, value))
                return false;
            storage = value;
            RaisePropertyChanged(propertyName);
            return true;
        }

        protected bool Set<T>(ref T storage, T value, IEqualityComparer<T> equalityComparer, System.Action changedCallback, [CallerMemberName] string propertyName = null)
        {
            if (Set(ref storage, value, equalityComparer, propertyName))
            {
                // The callback runs only after a real change, and after the property's own
                // notification.
                changedCallback?.Invoke();
                return true;
            }

            return false;
        }

        protected bool Set<T>(ref T storage, T value, [CallerMemberName] string propertyName = null) =>
            Set(ref storage, value, EqualityComparer<T>.Default, propertyName);

        protected bool Set<T>(ref T storage, T value, System.Action changedCallback, [CallerMemberName] string propertyName = null) =>
            Set(ref storage, value, EqualityComparer<T>.Default, changedCallback, propertyName);

        /// <summary>
        /// Empty hook that a subclass can override to check the caller before anything is stored.
        /// </summary>
        protected virtual void VerifyAccess() { }
    }
}
