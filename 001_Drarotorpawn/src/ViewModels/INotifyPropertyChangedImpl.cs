/*
 * Raises a property change, with the name defaulting to the calling member.
 */
using System.Runtime.CompilerServices;

namespace drarotor.pawn.ViewModels
{
	public interface INotifyPropertyChangedImpl
	{
		void RaisePropertyChanged([CallerMemberName] string propertyName = null);
	}
}
