using System;

namespace drarotor.pawn.Dto.PartnerPay
{
    /// <summary>
    /// Which fields apply depends on Type: CardNo and PaySystem for Card, and SbpPhone, SbpMemberId
    /// and SbpBankBik for Sbp. When it is converted to PartnerCommonPayoutRequest, only CardNo, the
    /// names, sum, currency, partner and ticket are kept.
    /// </summary>
    public class PartnerDirectPayoutRequest
    {
        /// <summary>
        /// Идентификатор партнера.
        /// </summary>
        public string Partner { get; set; }
        /// <summary>
        /// Идентификатор ПЗ.
        /// </summary>
        public string TicketId { get; set; }
        /// <summary>
        /// Краткое обозначение организации.
        /// </summary>
        public string Bukrs { get; set; }
        /// <summary>
        /// Денежная сумма.
        /// </summary>
        public decimal Sum { get; set; }
        /// <summary>
        /// Валюта. Допустимые значения: RUB, USD, EUR.
        /// </summary>
        public string Currency { get; set; }
        /// <summary>
        /// 	Тип реквизита для перевода. Допустимые значения: Card, Sbp. Card – перевод по номеру карты, Sbp – перевод через СБП.
        /// </summary>
        public string Type { get; set; }
        /// <summary>
        /// Номер карты, на которую необходимо перевести средства. Указывается только при Type=Card.
        /// </summary>
        public string CardNo { get; set; }
        /// <summary>
        /// Номер телефона в формате msisdn при переводе через СБП. Указывается только при Type=Sbp.
        /// </summary>
        public string SbpPhone { get; set; }
        /// <summary>
        /// Идентификатор банка получателя в СБП. Указывается только при Type=Sbp.
        /// </summary>
        public string SbpMemberId { get; set; }
        /// <summary>
        /// 	БИК банка-получателя. Указывается только при Type=Sbp. Если тип перевода Card, то данный параметр не используется.
        /// </summary>
        public string SbpBankBik { get; set; }
        /// <summary>
        /// Платежная система получателя. Допустимые значения: MIR, MASTERCARD, VISA. Указывается только при Type=Card. Обязателен только для MASTERCARD. Рекомендуется использовать для VISA и MIR.
        /// </summary>
        public string PaySystem { get; set; }
        /// <summary>
        /// Имя клиента.
        /// </summary>
        public string ClientFirstName { get; set; }
        /// <summary>
        /// Отчество клиента.
        /// </summary>
        public string ClientMiddleName { get; set; }
        /// <summary>
        /// Фамилия клиента.
        /// </summary>
        public string ClientLastName { get; set; }
    }
}
