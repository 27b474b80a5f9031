/*
 * Payout amount and currency. Unlike OrderDto, Amount here is a string, so the number is formatted
 * before it is assigned.
 */
using System.Text.Json.Serialization;

namespace drarotor.pawn.Dto.ApiModels.WireBank;

public class PayoutOrder
{
    [JsonPropertyName("amount")]
    public string Amount { get; set; }

    [JsonPropertyName("currency")]
    public string Currency { get; set; }
}
