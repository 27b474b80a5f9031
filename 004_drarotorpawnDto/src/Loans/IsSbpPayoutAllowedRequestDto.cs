/*
 * Asks whether SBP payout is allowed for a partner's loan number.
 */
namespace drarotor.pawn.Dto.Loans;

public class IsSbpPayoutAllowedRequestDto
{
    public string PartnerCode { get; set; }
    
    public int LoanNum { get; set; }
}
