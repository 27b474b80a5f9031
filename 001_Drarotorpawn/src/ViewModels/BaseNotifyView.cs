/*
 * Serves as the base for the view models: OnPropertyChanged first calls the derived _recalc to
 * rebuild cached display values, then raises PropertyChanged for each given name. _recalc runs
 * even when nobody is subscribed.
 */
using System;
using System.ComponentModel;

namespace drarotor.pawn.ViewModels
{
    public abstract class BaseNotifyView : INotifyPropertyChanged
    {
        protected abstract void _recalc();

        public event PropertyChangedEventHandler PropertyChanged;        

        protected void OnPropertyChanged(params string[] propNames)
        {
            _recalc();

            if (PropertyChanged != null)
            {
                if ((propNames == null) || (propNames.Length == 0))
                {
                    // No names means every property is reported as changed.
                    PropertyChanged(this, new PropertyChangedEventArgs(String.Empty));

                    return;
                }

                foreach (var pn in propNames)
                {
                    PropertyChanged(this, new PropertyChangedEventArgs(pn));
                }
            }
        }
    }
}
