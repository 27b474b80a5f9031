#nullable enable
namespace drarotor.pawn.Dto.Mobile
{
	/// <summary>
	/// Carries only the partner code, which may be null.
	/// </summary>
	public class MobileCoverRequestDto : BaseDataRequest
	{
		/// <summary>
		///     Номер партнера
		/// </summary>
		public string? Partner { get; set; }
	}
}
