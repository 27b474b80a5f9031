using System;

namespace drarotor.pawn.Dto.Notifications
{
	/// <summary>
	/// Base type. PushConfirmationRequestDto adds only the action, so both share these three
	/// fields.
	/// </summary>
	public class PushConfirmationRequest
	{
		/// <summary>
		///     Код операции
		/// </summary>
		public string OperationId { get; set; }

		/// <summary>
		///     Код партнера
		/// </summary>
		public string PartnerCode { get; set; }

		/// <summary>
		///     Код подтверждения
		/// </summary>
		public string ConfirmationCode { get; set; }
	}

	public class PushConfirmationRequestDto : PushConfirmationRequest
	{
		public PushConfirmationRequestAction Action { get; set; }
	}
}
