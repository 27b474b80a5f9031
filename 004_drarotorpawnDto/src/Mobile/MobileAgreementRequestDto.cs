using System;

namespace drarotor.pawn.Dto.Mobile
{
	/// <summary>
	/// Контракт запроса получения текста договора
	/// </summary>
	public class MobileAgreementRequestDto : BaseDataRequest
	{
		/// <summary>
		/// Номер анкеты (НалямДок) SAP
		/// </summary>
		public string AgreementNum { get; set; }

		/// <summary>
		/// Код партнера
		/// </summary>
		public string PartnerCode { get; set; }

		/// <summary>
		/// Paynum
		/// </summary>
		public String PaynumId { get; set; }

		/// <summary>
		/// ПЗ
		/// </summary>
		public string SecNum { get; set; }
	}
}
