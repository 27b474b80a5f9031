/*
 * Client request, based on BaseClientRequest, that adds the partner credit rating and promo
 * fields.
 */
namespace drarotor.pawn.Dto.Loans;

public class GetLoanTicketsRequestDto: BaseClientRequest
{
    public string PartnerCreditRating { get; set; }
    
    public string Promo { get; set; }
    
    public string Promokod { get; set; }
}
