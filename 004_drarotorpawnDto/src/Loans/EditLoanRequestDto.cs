/*
 * Updates a partner's loan request, identified by RequestNumber, with the payment number and its
 * status, a message code, the payment system and the SBP phone details.
 */
namespace drarotor.pawn.Dto.Loans;

public class EditLoanRequestDto
{
    public string Partner { get; set; }
    
    public int RequestNumber { get; set; }
    
    public string PaymNum { get; set; }
    
    public int StatusPaymNum { get; set; }
    
    public string MessageCode { get; set; }
    
    public string PaySystem { get; set; }
    
    public string Sbp { get; set; }
    
    public string TelNumberSbp { get; set; }
}
