/*
 * Request for a signing document by short link and ticket number.
 */
namespace drarotor.pawn.Dto.PartnerSign;

public class PartnerSignDownloadDocumentRequest : BasePartnerSignLoanRequest
{
    public string ShortUrl { get; set; }
    public string TicketNum { get; set; }
}
