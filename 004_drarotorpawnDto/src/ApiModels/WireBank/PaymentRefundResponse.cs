/*
 * Reply to a refund request that pairs the refund details with the order, wallet, token, status
 * and timestamps. Id is an int, while PartnerPaymentId is a string read from partner_payment_id.
 * The create_date and update_date values are parsed into DateTime, so their format must suit the
 * converter in use.
 */
using System;
using System.Text.Json.Serialization;
using drarotor.pawn.Dto.PartnerPay;

namespace drarotor.pawn.Dto.ApiModels.WireBank;

public class PaymentRefundResponse
{
    public int Id { get; set; }

    [JsonPropertyName("partner_payment_id")]
    public string PartnerPaymentId { get; set; }

    public OrderDto Order { get; set; }

    public PaymentRefundParameters Refund { get; set; }

    public string Token { get; set; }

    public WalletDto Wallet { get; set; }

    [JsonPropertyName("create_date")]
    public DateTime CreateDate { get; set; }

    [JsonPropertyName("update_date")]
    public DateTime UpdateDate { get; set; }

    public string Status { get; set; }

    [JsonPropertyName("custom_parameters")]
    public CustomParametersDto CustomParameters { get; set; }
}
