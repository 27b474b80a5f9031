using System;

namespace drarotor.pawn.Dto.PartnerPay
{
	/// <summary>
	/// Members shared with PartnerPayoutDto have the same names and types. PartnerCardId,
	/// SerialNumber, SbpPhone and SbpBankBik have no counterpart there and are lost when mapping to
	/// it.
	/// </summary>
	public class PartnerPayoutAdd
	{
		/// <summary>
		/// Id завки
		/// </summary>
		public string TransactionId { get; set; }

		/// <summary>
		/// Код партнера
		/// </summary>
		public string PartnerCode { get; set; }

		/// <summary>
		/// Номер залогового билета
		/// </summary>
		public string TicketCode { get; set; }

		/// <summary>
		/// Идентификатор магазина в сиситеме СБП
		/// </summary>
		public int ShopScid { get; set; }

		/// <summary>
		/// Идентификатор магазина SAP
		/// </summary>
		public int ShopId { get; set; }

		/// <summary>
		/// Дата создания заявки
		/// </summary>
		public DateTime CreateDate { get; set; }

		/// <summary>
		/// Выбранный способ выплаты 
		/// Id карты SBP при выплате на карту
		/// Id типа выплаты при наличных
		/// None при СБП
		/// </summary>
		public int? PartnerCardId { get; set; }

		/// <summary>
		/// Сумма которую просим выплатить
		/// Если ошибки нет, будет перезаписан фактической переведенной суммой
		/// </summary>
		public decimal TransferSum { get; set; }

		/// <summary>
		/// Сумма которая ушла с кошелька магазина
		/// Если None - флоу до выплаты
		/// </summary>
		public decimal? WalletSum { get; set; }

		/// <summary>
		/// Сумма которая ушла комиссии
		/// Если None - флоу до выплаты
		/// </summary>
		public decimal? FeeSum { get; set; }

		/// <summary>
		/// Способ вывода средств (наш)
		/// </summary>
		public PaymentVendorType PaymentVendorType { get; set; }

		/// <summary>
		/// Способ вывода средств (того с кем интегрируемся напрямую)
		/// При наличке - Поставщик услуг
		/// </summary>
		public PaymentVendorType PaymentVendorSubType { get; set; }

		/// <summary>
		/// Id выплаты в пейсистеме
		/// </summary>
		public long? InvoiceId { get; set; }

		/// <summary>
		/// Номер выплаты СБП
		/// </summary>
		public string SerialNumber { get; set; }

		/// <summary>
		/// Статус выплаты
		/// Необходимо вызывать метод получения выплаты из paySystem с интервалом
		/// </summary>
		public PayoutStatusType Status { get; set; }

		/// <summary>
		/// Сообщение об ошибке если статус отклонен
		/// </summary>
		public string Message { get; set; }

		/// <summary>
		/// Этап при котором проходит выплата
		/// Обязательное совпадение с PlatformType выплаты (тут произошло например создание заявки, а там указали выплату на карту с другого устройства)
		/// </summary>
		public PlatformType PlatformType { get; set; }

		/// <summary>
		/// Является ли операция прямой выплатой либо это подготовка к запросу выплаты
		/// </summary>
		public bool IsDirectPayout { get; set; }

		/// <summary>
		/// SbpPhone and SbpBankBik match the fields of the same name on the partner loan request
		/// DTOs.
		/// </summary>
		public string SbpPhone { get; set; }

		public string SbpBankBik { get; set; }
	}
}
