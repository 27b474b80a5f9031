/*
 * Contract for view models that refresh bonus data asynchronously.
 */
using System.Threading.Tasks;
using Xamarin.Forms;

namespace drarotor.pawn.ViewModels
{
	public interface IBonusesUpdateSupport
	{
		Task UpdateBonuses();
	}
}
