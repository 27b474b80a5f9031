/*
 * Wraps a bonus-gift process request in the common mobile request base.
 */
#nullable enable
using drarotor.pawn.Dto.BonusGiftProcess;

namespace drarotor.pawn.Dto.Mobile
{
	/// <summary>
	///     Запрос проверки профиля
	/// </summary>
	public class MobileBonusGiftProcessRequestDto : BaseDataRequest
	{
		public BonusGiftProcessRequestDto? Request { get; set; }
	}
}
