/*
 * Wirebank notification body: type, ids, order, token, wallet, payer, timestamps, IP, status with
 * its description, payment method, custom parameters, a test flag and an extra amount. The
 * snake_case fields are mapped by JsonPropertyName.
 */
using System;
using System.Text.Json.Serialization;
using drarotor.pawn.Dto.PartnerPay;

namespace drarotor.pawn.Dto.ApiModels.WireBank;

public class WirebankNotifyQuery
{
    [JsonPropertyName("notification_type")]
    public string NotificationType { get; set; }
    
    public int Id { get; set; }

    public OrderDto Order { get; set; }

    public string Token { get; set; }

    public WalletDto Wallet { get; set; }

    public PayerDto Payer { get; set; }

    [JsonPropertyName("create_date")]
    public DateTime CreateDate { get; set; }

    [JsonPropertyName("update_date")]
    public DateTime UpdateDate { get; set; }

    public string Ip { get; set; }

    public string Status { get; set; }

    [JsonPropertyName("status_description")]
    public string StatusDescription { get; set; } = string.Empty;

    [JsonPropertyName("payment_method")]
    public PayMethodDto PaymentMethod { get; set; }

    [JsonPropertyName("custom_parameters")]
    public CustomParametersDto CustomParameters { get; set; }

    [JsonPropertyName("is_test")]
    public bool Is_Test { get; set; }

    public ExtraDto Extra { get; set; }
}
