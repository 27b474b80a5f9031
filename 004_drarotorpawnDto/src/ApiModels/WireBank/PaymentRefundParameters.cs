namespace drarotor.pawn.Dto.ApiModels.WireBank;

/// <summary>
/// Sent inside the refund request and read back in PaymentRefundResponse.Refund.
/// </summary>
public class PaymentRefundParameters
{
    /// <summary>
    /// Сумма возврата
    /// </summary>
    public decimal Amount { get; set; }

    /// <summary>
    /// Валюта возрата
    /// </summary>
    public string Currency { get; set; }

    /// <summary>
    /// Причина возрата
    /// </summary>
    public string Reason { get; set; }
}
