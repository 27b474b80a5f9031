/*
 * Success flag and message returned after editing a loan request.
 */
namespace drarotor.pawn.Dto.Loans;

public class EditLoanResultDto
{
    public bool IsSuccess { get; set; }
    
    public string Message { get; set; }
}
