/*
 * Maps a card registration reply from JSON. The hyphenated wire names bind type, status, card
 * reference id and serial number, and the error fields come from the base class.
 */
using System.Text.Json.Serialization;

namespace drarotor.pawn.Dto.ApiModels.AlfaBank
{
    public class AlfaCardRegistrationResponse : AlfaErrorBaseResponse
    {
        [JsonPropertyName("type")]
        public string Type { get; set; }

        [JsonPropertyName("status")]
        public string Status { get; set; }

        [JsonPropertyName("card-ref-id")]
        public string CardRefId { get; set; }

        [JsonPropertyName("serial-number")]
        public string SerialNumber { get; set; }
    }
}
