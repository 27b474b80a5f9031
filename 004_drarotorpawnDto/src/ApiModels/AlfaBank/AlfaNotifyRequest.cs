using System;
using System.Text.Json.Serialization;

namespace drarotor.pawn.Dto.ApiModels.AlfaBank
{
    /// <summary>
    /// Входящий запрос по ПВН
    /// content-type: application/json
    /// </summary>
    public class AlfaNotifyRequest
    {
        /// <summary>
        /// Серийный номер карты
        /// </summary>
        public string SerialNumber { get; set; }

        /// <summary>
        /// Код состояния карты
        /// </summary>
        public string Status { get; set; }

        /// <summary>
        /// Номер заявки Мерчанта на добавление карты.
        /// </summary>
        public string MerchantOrder { get; set; }

        /// <summary>
        /// Уникальный id заявки на добавление карты, создаваемый системой Алфа-Банка.
        /// </summary>
        public string ClientOrderId { get; set; }

        /// <summary>
        /// Уникальный id заявки на добавление карты, создаваемый системой Мерчанта.
        /// </summary>
        public long OrderId { get; set; }

        /// <summary>
        /// Уточнения к коду ошибки.
        /// </summary>
        public string ErrorMessage { get; set; }

        /// <summary>
        /// Контрольная сумма
        /// </summary>
        public string Control { get; set; }

        /// <summary>
        /// Сумма авторизации (сумма удержания).
        /// Сумма не имеет вещественных значений. Сумма передается в копейках.
        /// </summary>
        public decimal Amount { get; set; }

        /// <summary>
        /// Код сети производителя карты.
        /// Принимает одно из следующих значений:
        /// visa - обозначает, что этот платежная карта от платежной системы Visa.
        /// mastercard - обозначает, что этот платежная карта от платежной системы Mastercard / Maestro.
        /// mir - обозначает, что этот платежная карта от платежной системы МИР.
        /// </summary>
        public string CardType { get; set; }

        /// <summary>
        /// Если мерчант при регистрации добавлял это поле в запрос, то в ответе Мерчанта будет это поле с тем же значением.
        /// Размер поля – не более 255 символов, по умолчанию null.
        /// </summary>
        public string MerchantData { get; set; }

        /// <summary>
        /// Код ошибки
        /// <see cref="AlfaCardErrorCode"/>
        /// </summary>
        public string ErrorCode { get; set; }

        /// <summary>
        /// Время авторизации. Формат даты задается в  ISO-8601.
        /// </summary>
        [JsonConverter(typeof(DateTimeJsonConverter))]
        public DateTime TransactionDate { get; set; }

        /// <summary>
        /// Тип операции
        /// </summary>
        public string PaymentTypeCode { get; set; }

        /// <summary>
        /// ISO-3166 код страны эмитента карты
        /// </summary>
        public string Country { get; set; }

        /// <summary>
        /// Название банка-эмитента карты
        /// </summary>
        public string BankName { get; set; }

        /// <summary>
        /// PAN (4 цифры карты)
        /// </summary>
        public string CardLastFourDigits { get; set; }

        /// <summary>
        /// Код валюты платежа. ISO-4217 alpha код валюты.
        /// </summary>
        public string Currency { get; set; }
    }
}
