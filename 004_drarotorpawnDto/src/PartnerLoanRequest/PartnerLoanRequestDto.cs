using System;
using System.Collections.Generic;

namespace drarotor.pawn.Dto.PartnerLoanRequest
{
	/// <summary>
	/// Данные заявки партнера
	/// </summary>
	public class PartnerLoanRequestDto
	{
		/// <summary>
		/// Внутренний Id
		/// </summary>
		public int Id { get; set; }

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
		/// List form of the items that CreatePartnerLoanRequestDto holds as one string.
		/// </summary>
		public List<string> PzItems { get; set; }

		/// <summary>
		/// Дата заявки
		/// </summary>
		public DateTime CreateDate { get; set; }

		/// <summary>
		/// Сквозной параметр шлиюза, комбинация номера заявки и ключа партнера
		/// </summary>
		public int Num { get; set; }

		/// <summary>
		/// Состояние заявки
		/// </summary>
		public int? State { get; set; }

		/// <summary>
		/// Используемые бурки
		/// </summary>
		public string Burks { get; set; }

		public string Fingerprint { get; set; }

		/// <summary>
		/// InvoiceId and TransactionId are strings here, while PartnerPayUpdate uses int? and
		/// Guid?. Values must be converted between these types.
		/// </summary>
		public string InvoiceId { get; set; }

		public string TransactionId { get; set; }

		/// <summary>
		/// Идет оформление
		/// </summary>
		public bool IsSigning { get; set; }


		/// <summary>
		/// Заявка была удалена
		/// </summary>
		public bool IsDelete { get; set; }

		/// <summary>
		/// Тип промо
		/// </summary>
		public int PromoType { get; set; }

		public string SbpPhone { get; set; }

		public string SbpBankBik { get; set; }
	}
}
