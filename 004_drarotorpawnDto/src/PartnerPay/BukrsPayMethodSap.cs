namespace drarotor.pawn.Dto.PartnerPay;

/// <summary>
/// Pay method settings for one organization, including commission and whether SBP payout is
/// allowed.
/// </summary>
public class BukrsPayMethodSap
{
    public string IntoOperations { get; set; }
    public string OutOperations { get; set; }
    public bool HasComission { get; set; }
    public decimal ComissionPercent { get; set; }
    /// <summary>
    /// Можно ли использовать способ выплаты СБП для этой организации (true/false)
    /// </summary>
    public bool SbpPayoutAllowed { get; set; }
}
