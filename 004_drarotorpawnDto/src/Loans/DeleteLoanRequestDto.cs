/*
 * Asks to cancel a partner's loan request by number, with an optional reason type and free-text
 * reason.
 */
namespace drarotor.pawn.Dto.Loans;

public class DeleteLoanRequestDto
{
    public string Partner { get; set; }
    
    public int RequestNumber { get; set; }
    
    public LoanCancelReasonType? LoanCancelReason { get; set; }
    
    public string LoanCancelReasonText { get; set; }
}
