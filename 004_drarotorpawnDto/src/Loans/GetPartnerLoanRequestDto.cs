/*
 * Looks up one loan request by partner and request number.
 */
namespace drarotor.pawn.Dto.Loans;

public class GetPartnerLoanRequestDto
{
    public string Partner { get; set; }
    
    public int RequestNumber { get; set; }
}
