/*
 * Supplies change notification to view models. Set writes a backing field and, only when the value
 * differs, raises PropertyChanged with the given name, or null when none is passed; it returns
 * whether the value changed.
 */
using System.ComponentModel;
using System.Runtime.CompilerServices;

namespace drarotor.pawn.ViewModels
{
	public class ViewModelBase : INotifyPropertyChanged
	{
		public event PropertyChangedEventHandler? PropertyChanged;
        public void OnPropertyChanged([CallerMemberName] string? propertyName = null)
		{
			this.PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
		}

		protected bool Set<T>(ref T param, T value, string? property = null)
		{
			if (Equals(param, value))
				return false;

			param = value;
			OnPropertyChanged(property);

			return true;
		}
	}
}
