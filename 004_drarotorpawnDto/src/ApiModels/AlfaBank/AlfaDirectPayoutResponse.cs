using System.Text.Json.Serialization;

namespace drarotor.pawn.Dto.ApiModels.AlfaBank
{
    /// <summary>
    /// Check Type before reading the ids. The inherited error-message and error-code share this
    /// object, and any key missing from the JSON stays null.
    /// </summary>
    public class AlfaDirectPayoutResponse : AlfaErrorBaseResponse
    {
        //"success", "error" или "failure"
        [JsonPropertyName("type")]
        public string Type { get; set; }

        //Номер заявки Payout в системе Алфа-банка.
        [JsonPropertyName("paynet-order-id")]
        public string PaynetOrderId { get; set; }

        //Номер заявки в системе Мерчанта.
        [JsonPropertyName("merchant-order-id")]
        public string MerchantOrderId { get; set; }

        //Серийный номер карты, по которой попытались провести перевод
        [JsonPropertyName("serial-number")]
        public string SerialNumber { get; set; }

        //Номер устройства
        [JsonPropertyName("end-point-id")]
        public string EndPointId { get; set; }
    }
}
