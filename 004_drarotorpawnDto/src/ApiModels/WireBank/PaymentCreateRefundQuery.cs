using System.Text.Json.Serialization;

namespace drarotor.pawn.Dto.ApiModels.WireBank;

/// <summary>
/// Token names the payment being refunded. PartnerPaymentId is the refund's own id on this side.
/// </summary>
public class PaymentCreateRefundQuery
{
    /// <summary>
    /// ид операции с которой нужно сделать возврат
    /// </summary>
    public string Token { get; set; }

    /// <summary>
    /// Информация о возврате
    /// </summary>
    public PaymentRefundParameters Refund { get; set; }

    /// <summary>
    /// ид возврата в системе партнера
    /// </summary>
    [JsonPropertyName("partner_payment_id")]
    public string PartnerPaymentId { get; set; }
}
