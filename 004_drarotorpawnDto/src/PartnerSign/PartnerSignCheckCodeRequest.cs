/*
 * Request to check a signing code that a partner entered for a ticket; the token is inherited.
 */
namespace drarotor.pawn.Dto.PartnerSign;

public class PartnerSignCheckCodeRequest : BasePartnerSignLoanRequest
{
    public string PartnerCode { get; set; }
    public string TicketCode { get; set; }
    public string Code { get; set; }
    public PartnerSignTypeEnum PartnerSignType { get; set; }
}
