/*
 * Inputs for loan conditions: Burks, Rldepo, the partner credit rating, an IsTech flag and the
 * price.
 */
namespace drarotor.pawn.Dto.Loans;

public class LoanConditionsRequestDto
{
    public string Burks { get; set; }
    
    public string Rldepo { get; set; }
    
    public string PartnerCreditRating { get; set; }
    
    public bool IsTech { get; set; }
    
    public decimal Price { get; set; }
}
