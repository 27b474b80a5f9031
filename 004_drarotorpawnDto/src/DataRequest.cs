/*
 * Request bodies that the client apps send for authentication codes, data loading, surveys,
 * agreements, payouts and payments. BaseDataRequest carries the device id, session token and
 * Firebase push keys, and the data, survey, message, agreement, delete, photo, promo and ticket
 * requests inherit it. The auth-code requests declare DeviceId, Partner and Phone themselves
 * instead. PaymentCreateRequest is the only type in this file that converts itself into the
 * payment-layer PartnerPayDto and PartnerCardHistoryDto.
 */
using System;

namespace drarotor.pawn.Dto
{
	public class BaseDataRequest
	{
		public string DeviceId { get; set; }

		/// <summary>
		/// Guid is a value type, so a body that omits the token leaves it as Guid.Empty rather than
		/// null.
		/// </summary>
		public Guid Token { get; set; }

		/// <summary>
		/// Ключ для Firebase на Android-устройствах
		/// </summary>
		public string AndroidKey { get; set; }

		/// <summary>
		/// Ключ для Firebase на iPhone-устройствах
		/// </summary>
		public string AppleKey { get; set; }
	}

	public class MobileGetSurveyIfTriggeredRequest : BaseDataRequest
	{
		public string RequestedActionCode { get; set; }
	}

	public class MobileSurveyPartnerReplyRequest : BaseDataRequest
	{
		public Surveys.SurveyReply Reply { get; set; }
	}

	public class DataRequest : BaseDataRequest
	{
		public bool SkipCover { get; set; }
	}

	/// <summary>
	/// IsRelease defaults to false here and in the other auth requests, so omitting it from a body
	/// leaves it false.
	/// </summary>
	public class IsSendAuthNotificationRequest
	{
		public string DeviceId { get; set; }

		public string Phone { get; set; }

		public bool IsRelease { get; set; } = false;
	}

	public class SendAuthNotificationRequest
	{
		public string DeviceId { get; set; }

		public string Partner { get; set; }

		public string Phone { get; set; }

		public bool IsRelease { get; set; } = false;

		public bool SkipCover { get; set; } = false;
	}

	/// <summary>
	/// Has the same fields as SendAuthNotificationRequest plus HandleNotification. That flag has no
	/// initializer, so it is false unless sent.
	/// </summary>
	public class SendCodeRequest
	{
		public string DeviceId { get; set; }

		public string Partner { get; set; }

		public string Phone { get; set; }

		public bool IsRelease { get; set; } = false;

		public bool SkipCover { get; set; } = false;

		/// <summary>
		/// Направлять код подтверждения через пуш уведомление
		/// </summary>
		public bool HandleNotification { get; set; }
	}

	/// <summary>
	/// Adds a TicketCode naming a single pawn ticket. Unlike SendCodeRequest, it has no SkipCover.
	/// </summary>
	public class SendPayCodeRequest
	{
		public string DeviceId { get; set; }

		public string Partner { get; set; }

		public string Phone { get; set; }

		public string TicketCode { get; set; }

		public bool IsRelease { get; set; } = false;
	}

	/// <summary>
	/// Identifies the client by partner code and passport instead of phone.
	/// </summary>
	public class ActualizePhoneRequest
	{
		public string DeviceId { get; set; }

		public string Partner { get; set; }

		public string Passport { get; set; }

		public bool IsRelease { get; set; } = false;
	}

	public class PartnerLoginByPhoneRequest
	{
		public string DeviceId { get; set; }

		public string Partner { get; set; }

		public string Phone { get; set; }

		public bool IsRelease { get; set; } = false;
	}

	/// <summary>
	/// Carries both Phone and Passport alongside the one-time Code. All three flags default to
	/// false.
	/// </summary>
	public class AuthRequest
	{
		public string DeviceId { get; set; }

		public string Partner { get; set; }	

		public string Phone { get; set; }

		public string Passport { get; set; }

		public string Code { get; set; }

		public bool IsRelease { get; set; } = false;

		public bool SkipCover { get; set; } = false;

		public bool NotVerifyPhone { get; set; } = false;
	}

	/// <summary>
	/// Has no IsRelease or SkipCover, but sends a TicketCode next to the Code.
	/// </summary>
	public class AuthPayRequest	
	{
		public string DeviceId { get; set; }

		public string Partner { get; set; }

		public string Phone { get; set; }
		
		public string Code { get; set; }

		public string TicketCode { get; set; }
	}

	public class DataRequestMessage : BaseDataRequest
	{
		public string Name { get; set; }

		public string Email { get; set; }

		public string Phone { get; set; }

		public string Text { get; set; }

		public string Caption { get; set; }
	}

	public class GetAgreementsRequest : BaseDataRequest
	{
		public string SecNum { get; set; }
	}

	public class GetAgreementPdfRequest : BaseDataRequest
	{
		public string SecNum { get; set; }

		public string AgreementNum { get; set; }

		public string PartnerCode { get; set; }

		public string PaynumId { get; set; }
	}

	/// <summary>
	/// Neither conversion method below copies Email, Phone, FullName, PaymentMethod, Currency,
	/// MessageCode, ReturnUrl or IpAddress.
	/// </summary>
	public class PaymentCreateRequest
	{
		public string Partner { get; set; }
		public string Email { get; set; }
		public string Phone { get; set; }
		public string FullName { get; set; }

		/// <summary>
		/// Идентификатор салона
		/// </summary>
		public int ShopId { get; set; }

		/// <summary>
		/// Идентификатор витрины
		/// </summary>
		public int ShopScid { get; set; }

		/// <summary>
		/// Код залогового билета
		/// </summary>
		public string TicketCode { get; set; }

		/// <summary>
		/// Сумма к оплате
		/// </summary>
		public decimal PaySum { get; set; }

		/// <summary>
		/// Способ оплаты
		/// </summary>
		public string PaymentMethod { get; set; }

		/// <summary>
		/// Код валюты платежа
		/// </summary>
		public string Currency { get; set; }

		/// <summary>
		/// Код сообщения
		/// </summary>
		public string MessageCode { get; set; }

		/// <summary>
		/// Платформа с которой была создана оплата
		/// </summary>
		public PlatformType? PlatformType { get; set; }

		/// <summary>
		/// Необходимо ли выслать ссылку для дальнейшей оплаты на почту
		/// </summary>
		public bool ReturnUrl { get; set; } = false;
		public string IpAddress { get; set; }

        /// <summary>
        /// Builds a pay-page DTO with the operation type fixed to OpenPayPage. A null PlatformType
        /// becomes the enum's default value through GetValueOrDefault, and txnId stays null when
        /// the caller omits it. Example: ShopId 5541, ShopScid 12009 and PaySum 1500 give a DTO
        /// with ShopId 5541, ShopScid 12009, Sum 1500, and the passed vendorType and isComission.
        /// </summary>
        public PartnerPay.PartnerPayDto ToDtoPay(PartnerPay.PaymentVendorType vendorType, bool isComission, Guid? txnId = null) =>
            new PartnerPay.PartnerPayDto
            {
                PartnerCode = Partner,
                PartnerPayOperationType = PartnerPayOperationTypeEnum.OpenPayPage,
                ShopId = ShopId,
                ShopScid = ShopScid,
                Sum = PaySum,
                TicketCode = TicketCode,
                PlatformType = PlatformType.GetValueOrDefault(),
                PaymentVendorType = vendorType,
                TransactionId = txnId,
                IsComission = isComission
            };

        /// <summary>
        /// Builds a card-history DTO from the partner, the shop pair and the vendor. No ticket, sum
        /// or platform is carried over.
        /// </summary>
        public PartnerPay.PartnerCardHistoryDto ToDtoCard(PartnerPay.PaymentVendorType vendorType) =>
            new PartnerPay.PartnerCardHistoryDto
            {
                PartnerCode = Partner,
                ShopId = ShopId,
                ShopScid = ShopScid,
                PaymentVendorType = vendorType
            };
    }

    /// <summary>
    /// PayoutAccount and the two SBP fields are separate slots. Nothing in this type checks which
    /// of them is filled for a given PayoutMethod.
    /// </summary>
    public class PayoutCreateRequest
    {
        public string Partner { get; set; }

        /// <summary>
        /// Код залогового билета
        /// </summary>
        public string TicketCode { get; set; }

        public int ShopId { get; set; }

        public int ShopScid { get; set; }

        public decimal Sum { get; set; }

        public PartnerPay.PaymentCardType PayoutMethod { get; set; }

        /// <summary>
        /// for Виза, Маэстро, Мир, ЮMoney
        /// </summary>
        public string PayoutAccount { get; set; }

        /// <summary>
        /// id участника Система Быстрых платежей
        /// </summary>
        public string PayoutSbpMemberId { get; set; }

        /// <summary>
        /// БИК Система Быстрых платежей
        /// </summary>
        public string PayoutSbpBankBik { get; set; }

        /// <summary>
        /// Код валюты платежа
        /// </summary>
        public string Currency { get; set; }

        /// <summary>
        /// Платформа с которой была создана оплата
        /// </summary>
        public PlatformType? PlatformType { get; set; }
    }

    /// <summary>
    /// Identifies a payout by the integer InvoiceId together with the shop pair and platform.
    /// </summary>
    public class PayoutCheckRequest
    {
        /// <summary>
        /// Код счета, выданный Сбербанком в ответе на запрос
        /// </summary>
        public int InvoiceId { get; set; }

        public int ShopId { get; set; }

        public int ShopScid { get; set; }

        /// <summary>
        /// Платформа с которой была создана оплата
        /// </summary>
        public PlatformType? PlatformType { get; set; }
    }

    /// <summary>
    /// Adds Partner and Reason on top of the base device, token and push-key fields.
    /// </summary>
    public class DeleteUserRequest : BaseDataRequest
    {
        public string Partner { get; set; }
        public string Reason { get; set; }
    }

	public class MobileZbPhotoRequestDto : BaseDataRequest
	{
		/// <summary>
		/// Партнерский отказ
		/// </summary>
		public string SecNum { get; set; }

		/// <summary>
		/// Рег. номер позиции
		/// </summary>
		public string Ranl { get; set; }
	}

	public class MobilePersonalPromoRequest : BaseDataRequest
	{
		public PersonalPromoRequest Data { get; set; }
	}

	public class MobileTicketRequest : BaseDataRequest
	{
		public string Partner { get; set; }

		public string TicketCode { get; set; }
	}

	/// <summary>
	/// Inherits SkipCover and all base fields. Page and Count are zero when omitted, and no range
	/// check is made here.
	/// </summary>
	public class MobilePaginatedDataRequest : DataRequest
	{
		public int Page { get; set; }

		public int Count { get; set; }
	}
}
