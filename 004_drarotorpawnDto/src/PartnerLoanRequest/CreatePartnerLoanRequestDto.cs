using System;

namespace drarotor.pawn.Dto.PartnerLoanRequest
{
	/// <summary>
	/// Данные заявки партнера
	/// </summary>
	public class CreatePartnerLoanRequestDto
	{
		/// <summary>
		/// Код партнера
		/// </summary>
		public string PartnerCode { get; set; }

		/// <summary>
		/// Сумма займа
		/// </summary>
		public decimal Sum { get; set; }

		public decimal Profit { get; set; }

		public string Promo { get; set; }

		public string Promokod { get; set; }

		/// <summary>
		/// A single string here but a List&lt;string&gt; in PartnerLoanRequestDto, so mapping
		/// between them must convert the pledge items.
		/// </summary>
		public string PzItems { get; set; }

		/// <summary>
		/// Дата заявки
		/// </summary>
		public DateTime CreateDate { get; set; }

		/// <summary>
		/// Сквозной параметр шлиюза, комбинация номера заявки и ключа партнера
		/// </summary>
		public int Num { get; set; }

		/// <summary>
		/// Номер карты
		/// </summary>
		public string CardNum { get; set; }

		public string Fingerprint { get; set; }

		/// <summary>
		/// Используемые бурки
		/// </summary>
		public string Burks { get; set; }

		/// <summary>
		/// A plain int, so an omitted promo type is 0.
		/// </summary>
		public int PromoType { get; set; }

		public string SbpPhone { get; set; }

		public string SbpBankBik { get; set; }
	}
}
