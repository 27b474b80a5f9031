/*
 * Success flag and message returned after deleting a loan request.
 */
namespace drarotor.pawn.Dto.Loans;

public class DeleteLoanResultDto
{
    public bool IsSuccess { get; set; }
    
    public string Message { get; set; }
}
