/*
 * Result of creating a Wirebank payment: id, order, token, wallet, timestamps, status, custom
 * parameters and the payment URL. JsonPropertyName maps the snake_case fields; the other
 * properties bind by their C# names under the serializer options.
 */
using System;
using System.Text.Json.Serialization;
using drarotor.pawn.Dto.PartnerPay;

namespace drarotor.pawn.Dto.ApiModels.WireBank;

public class PaymentCreateDto
{
    public string Id { get; set; }

    public OrderDto Order { get; set; }

    public string Token { get; set; }

    public WalletDto Wallet { get; set; }

    [JsonPropertyName("create_date")]
    public DateTime CreateDate { get; set; }

    [JsonPropertyName("update_date")]
    public DateTime UpdateDate { get; set; }

    public string Status { get; set; }

    [JsonPropertyName("custom_parameters")]
    public CustomParametersDto CustomParameters { get; set; }

    [JsonPropertyName("payment_url")]
    public string PaymentUrl { get; set; }
}
