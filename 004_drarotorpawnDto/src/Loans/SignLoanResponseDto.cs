/*
 * BaseResult extended with flags for whether signing succeeded and whether the loan closed.
 */
using drarotor.pawn.Dto.Sap;
namespace drarotor.pawn.Dto.Loans;

public class SignLoanResponseDto : BaseResult
{
    public bool SignSuccess { get; set; }
    
    public bool LoanClose { get; set; }
}
