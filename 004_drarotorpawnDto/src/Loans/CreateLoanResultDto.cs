/*
 * Outcome of loan creation: a success flag, a message and the loan number.
 */
namespace drarotor.pawn.Dto.Loans;

public class CreateLoanResultDto
{
    public bool IsSuccess { get; set;}
    
    public string Message { get; set; }
    
    public string LoanNum { get; set; }
}
