/*
 * Shared JSON base for replies: every derived response also binds the error-message and error-code
 * fields.
 */
using System.Text.Json.Serialization;

namespace drarotor.pawn.Dto.ApiModels.AlfaBank
{
    public class AlfaErrorBaseResponse
    {
        [JsonPropertyName("error-message")]
        public string ErrorMessage { get; set; }

        [JsonPropertyName("error-code")]
        public string ErrorCode { get; set; }
    }
}
