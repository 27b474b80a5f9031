/*
 * Data shapes exchanged with the client apps: promotions and push messages, saved cards, payment
 * and code results, pawnshop locations, and pawn tickets with their agreements. PawnData bundles
 * notifications, actions, shop locations and a TicketSet into one response. PawnInitializeData
 * pairs Company with the client record. PartnerPayAddRequest is the one type here with behavior,
 * mapping itself into PartnerPayDto. Most ticket dates are kept as strings, so no parsing or
 * comparison of them happens in these types.
 */
using System;
using System.Collections.Generic;

namespace drarotor.pawn.Dto
{
    public class NotificationModel
    {
        public int Id { get; set; }

        public string Code { get; set; } 

        public string Name { get; set; }

        public DateTime Date { get; set; }

        public DateTime? DateSend { get; set; }

        public string Comment { get; set; }

        public string DescriptionHtml { get; set; }

        /// <summary>
        /// Записи содержащие имя клиента и тд.
        /// </summary>
        public bool IsPersonal { get; set; }

        /// <summary>
        /// Held as a List&lt;byte&gt;, so JSON serializers write it as an array of numbers.
        /// TicketAgreementPdf.File, a byte[], is written by the common serializers as a base64
        /// string instead.
        /// </summary>
        public List<byte> Img { get; set; }
    }

    public class NotifyResponse
    {
        /// <summary>
        /// Статус выполнения уведомления
        /// Ок - успешно выполнено
        /// Error - произошла ошибка при выполнении
        /// </summary>
        public string Status { get; set; }

        public string Message { get; set; }
    }

    /// <summary>
    /// Pairs promotion entries with push notifications. Neither sequence is initialized here, so
    /// either may be null.
    /// </summary>
    public class PartnerAction
    {
        public IEnumerable<NotificationModel> Actions { get; set; }

        public IEnumerable<PushNotification> Notifications { get; set; }
    }

    /// <summary>
    /// Has the same shape as PartnerCardDto. The difference is that the Dto marks Fingerprint
    /// obsolete and starts it as an empty string, while here it starts as null.
    /// </summary>
    public class PartnerCard
    {
        public int Id { get; set; }

        public string PartnerCode { get; set; }
        
        /// <summary>
        /// Номер карты
        /// </summary>
        public string Account { get; set; }

        public string Fingerprint { get; set; }

        public string Brand { get; set; }

        public string Country { get; set; }

        public string Bank { get; set; }

        public string Type { get; set; }

        /// <summary>
        /// LastPayDate is a non-nullable DateTime, so an unset value reads as DateTime.MinValue.
        /// </summary>
        public DateTime LastPayDate { get; set; }

        /// <summary>
        /// Идентификатор шлюза, посредством которого была осуществлена оплата
        /// </summary>
        public PartnerPay.PaymentVendorType VendorType { get; set; }

        /// <summary>
        /// Сумма последней оплаты картой
        /// </summary>
        public decimal Sum { get; set; }
    }

    public class PartnerCardDto
    {
        public int Id { get; set; }

        public string PartnerCode { get; set; }

        /// <summary>
        /// Номер карты
        /// </summary>
        public string Account { get; set; }

        [Obsolete]
        public string Fingerprint { get; set; } = string.Empty;

        public string Brand { get; set; }

        public string Country { get; set; }

        public string Bank { get; set; }

        public string Type { get; set; }

        public DateTime LastPayDate { get; set; }

        /// <summary>
        /// Идентификатор шлюза, посредством которого была осуществлена оплата
        /// </summary>
        public PartnerPay.PaymentVendorType VendorType { get; set; }

        /// <summary>
        /// Сумма последней оплаты картой
        /// </summary>
        public decimal Sum { get; set; }
    }

    /// <summary>
    /// A payment request that carries the client token itself rather than inheriting
    /// BaseDataRequest.
    /// </summary>
    public class PartnerPayAddRequest
    {
        public string DeviceId { get; set; }

        public string Partner { get; set; }

        public string Phone { get; set; }

        /// <summary>
        /// Токен авторизации клиента
        /// </summary>
        public Guid Token { get; set; }

        /// <summary>
        /// ToDto maps ShpoId and ShpoScid onto ShopId and ShopScid.
        /// </summary>
        public int ShpoId { get; set; }

        public int ShpoScid { get; set; }

        public decimal Sum { get; set; }

        public string TicketCode { get; set; }

        public PartnerPayOperationTypeEnum OperationType { get; set; }

        /// <summary>
        /// Платформа с которой была создана оплата
        /// </summary>
        public PlatformType? PlatformType { get; set; }

        /// <summary>
        /// Unlike PaymentCreateRequest.ToDtoPay, the operation type comes from the request, and
        /// TransactionId and IsComission are not set by this method. DeviceId, Phone and Token are
        /// not copied. A null PlatformType becomes the enum's default value.
        /// </summary>
        public PartnerPay.PartnerPayDto ToDto(PartnerPay.PaymentVendorType vendorType) =>
            new PartnerPay.PartnerPayDto
            {
                PartnerCode = Partner,
                PartnerPayOperationType = OperationType,
                ShopId = ShpoId,
                ShopScid = ShpoScid,
                Sum = Sum,
                TicketCode = TicketCode,
                PlatformType = PlatformType.GetValueOrDefault(),
                PaymentVendorType = vendorType
            };
    }

    /// <summary>
    /// Text returned together with the payment vendor it relates to.
    /// </summary>
    public class PaymentResponse
    {
        public string Text { get; set; }

        public PartnerPay.PaymentVendorType PaymentVendorType { get; set; }
    }

    /// <summary>
    /// Holds the code value, its creation time and the send counter. A null CreateDate means no
    /// creation time is recorded.
    /// </summary>
    public class PartnerAuthorizationCode
    {
        /// <summary>
        /// код для подтверждения клиента 
        /// </summary>
        public string Value { get; set; }

        /// <summary>
        /// дата создания кода 
        /// </summary>
        public DateTime? CreateDate { get; set; }

        /// <summary>
        /// Количество отправленных кодов
        /// </summary>
        public int AuthorizationAttemptCount { get; set; }
    }

    /// <summary>
    /// Pawnshop location. Names such as City_name and Collateral_types carry no JsonProperty
    /// attributes, so with default Newtonsoft settings they are written under these exact names.
    /// </summary>
    public class Pawn
    {
        public string Id { get; set; }

        public string Code { get; set; }

        public string City_name { get; set; }

        public string Type { get; set; }

        public string Address { get; set; }

        public string Time { get; set; }

        public double Lat { get; set; }

        public double Lon { get; set; }

        public string RateUrl { get; set; }

        public CollateralTypes Collateral_types { get; set; }

        public ProductsForSale Products_for_sale { get; set; }
    }

    public class CollateralTypes
    {
        public bool Jewelry { get; set; }

        public bool Personal_devises { get; set; }
    }

    public class ProductsForSale
    {
        public bool Bu_jewelry { get; set; }

        public bool Bu_personal_devises { get; set; }
    }

    /// <summary>
    /// JsonProperty fixes the JSON names to lowercase code and name. ConstantsDto.PawnCompanies is
    /// built from this type.
    /// </summary>
    public class PawnCompanyModel
    {
        [Newtonsoft.Json.JsonProperty("code")]
        public string Code { get; set; }

        [Newtonsoft.Json.JsonProperty("name")]
        public string Name { get; set; }
    }

    /// <summary>
    /// Main data bundle. Tickets splits the client's tickets into active and archived sets.
    /// </summary>
    public class PawnData
    {
        public IEnumerable<PushNotification> Notifications { get; set; }

        public IEnumerable<NotificationModel> Actions { get; set; }

        public IEnumerable<Pawn> Pawns { get; set; }

        public TicketSet Tickets { get; set; }
    }

    /// <summary>
    /// Pairs the company details with the client record taken from the Sap DTO.
    /// </summary>
    public class PawnInitializeData
    {
        public Company Company { get; set; }

        public Sap.ClientSapDto Client { get; set; }
    }

    /// <summary>
    /// Sent as MobilePersonalPromoRequest.Data.
    /// </summary>
    public class PersonalPromoRequest
    {
        public string PartnerCode { get; set; }

        public string PartnerCreditRating { get; set; }
    }

    /// <summary>
    /// DontShowOnMainScreen has no initializer, so it is false unless set.
    /// </summary>
    public class PushNotification
    {
        public int Id { get; set; }

        public string Caption { get; set; }

        public string Message { get; set; }

        public string Url { get; set; }

        public bool DontShowOnMainScreen { get; set; }

        public DateTime SendDate { get; set; }
    }

    public class RateHostDto
    {
        public string Host { get; set; }
    }

    /// <summary>
    /// Adds ResendCodeAfter to Sap.BaseResult. It is a plain int and is zero when not set.
    /// </summary>
    public class SendCodeResponse : Sap.BaseResult
    {
        public int ResendCodeAfter { get; set; }
    }

    public class SendSmsDto
    {
        public string Phone { get; set; }
        public string Message { get; set; }
    }

    /// <summary>
    /// Neither sequence is initialized here, so both start as null.
    /// </summary>
    public class TicketSet
    {
        public IEnumerable<Ticket> ActiveTicket { get; set; }

        public IEnumerable<Ticket> ArchiveTicket { get; set; }
    }

    /// <summary>
    /// Pawn ticket as delivered to clients. Dates such as IssueDate, RepaymDate, Storedate and
    /// StEndDate are plain strings, so StEndDate is not calculated from Storedate in this type.
    /// </summary>
    public class Ticket
    {
        public string Bukrs { get; set; }

        public string SecNumb { get; set; }

        public string Ranl { get; set; }

        public string Rldepo { get; set; }

        public string Xldepo { get; set; }

        public decimal Loanreq { get; set; }

        /// <summary>
        /// IssueDate is a string, while IssueDateTime separately holds the combined date and time
        /// as a nullable DateTime.
        /// </summary>
        public string IssueDate { get; set; }

        /// <summary>
        /// IssueDate + IssueTime
        /// </summary>
        public DateTime? IssueDateTime { get; set; }

        /// <summary>
        /// Кол-во календарных дней на которых оценивается реализация и рассчитывается пеня
        /// </summary>
        public string RepaymDate { get; set; }

        /// <summary>
        /// Кол-во календарных дней, в течение которых начисляется залоговый процент - LongTerm
        /// </summary>
        public string Longterm { get; set; }

        public string Longtermtek { get; set; }

        public decimal Profit { get; set; }

        public string EndRepaymDate { get; set; }

        public decimal ProfitAm { get; set; }

        public string PlanNevykdate { get; set; }

        /// <summary>
        /// Дата "Действителен до"
        /// </summary>
        public string PercPayValid { get; set; }

        public int ShopId { get; set; }

        public int ScId { get; set; }

        public decimal BalanceLoan { get; set; }

        /// <summary>
        /// Дата до которой действует функция частичного погашения (включительно)
        /// </summary>
        public string PercPayValidPr { get; set; }

        /// <summary>
        /// Дата с которой работает функция частичного погашения (включительно)
        /// </summary>
        public string PercPayValidFr { get; set; }

        /// <summary>
        /// дата выкупа
        /// </summary>
        public string Storedate { get; set; }

        /// <summary>
        /// Дата выкупа по закладной (= Storedate + 180 дней)
        /// </summary>
        public string StEndDate { get; set; }

        public TicketStateTypeEnum State { get; set; }

        /// <summary>
        /// IsCanBePaidFull, MaxSummPrPay and HasComission get explicit defaults of false, 0 and
        /// false. A ticket that omits them therefore reads as not payable in full, with zero
        /// partial-pay maximum and no commission.
        /// </summary>
        public bool IsCanBePaidFull { get; set; } = false;

        /// <summary>
        /// Like the other ticket dates, the full-payment start date is a string.
        /// </summary>
        public string CanBePaidFullStartDate { get; set; }

        public decimal MaxSummPrPay { get; set; } = 0;

        public bool CanBePayd { get; set; }

        public bool Agreement { get; set; }

        public bool IsOld { get; set; }

        public string RateUrl { get; set; }

        public bool ShowRateUrl { get; set; }

        public bool HasComission { get; set; } = false;
    }

    /// <summary>
    /// Agreement row in which every field, including Count, is a string.
    /// </summary>
    public class TicketAgreement
    {
        public string SecNum { get; set; }

        public string PayNum { get; set; }

        public string RDate { get; set; }

        public string PayType { get; set; }

        public string Count { get; set; }

        public string NumbS { get; set; }
    }

    /// <summary>
    /// Raw PDF bytes. As a byte[], the common JSON serializers write it as base64.
    /// </summary>
    public class TicketAgreementPdf
    {
        public byte[] File { get; set; }
    }

    /// <summary>
    /// PlatformType is non-nullable here, unlike in the payment requests, so an omitted value
    /// becomes the enum's default.
    /// </summary>
    public class VersionRequest
    {
        public string Version { get; set; }

        public PlatformType PlatformType { get; set; }
    }
}
