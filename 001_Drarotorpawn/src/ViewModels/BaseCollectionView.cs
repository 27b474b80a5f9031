/*
 * Adds a recalc hook to ObservableCollection: derived classes rebuild cached state in _recalc,
 * which runs before any collection-changed event and before property notifications raised through
 * the params overload.
 */
using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Collections.Specialized;

namespace drarotor.pawn.ViewModels
{
    public abstract class BaseCollectionView<T> : ObservableCollection<T>
    {
        protected abstract void _recalc();

        protected void OnPropertyChanged(params string[] propNames)
        {
            _recalc();

            if ((propNames == null) || (propNames.Length == 0))
            {
                // An empty property name tells listeners that all properties may have changed.
                base.OnPropertyChanged(new PropertyChangedEventArgs(String.Empty));

                return;
            }

            foreach (var pn in propNames)
            {
                base.OnPropertyChanged(new PropertyChangedEventArgs(pn));
            }            
        }

        protected override void OnCollectionChanged(NotifyCollectionChangedEventArgs e)
        {
            _recalc();

            base.OnCollectionChanged(e);
        }
    }
}
