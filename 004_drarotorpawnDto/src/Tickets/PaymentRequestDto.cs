/*
 * Payment request for a ticket: partner, sum, code, ticket details and an IsSbp flag.
 */
namespace drarotor.pawn.Dto.Tickets;

public class PaymentRequestDto
{
    public string PartnerCode { get; set; }
    public string TicketCode { get; set; }
    public decimal PaymentSum { get; set; }
    public string Code { get; set; }
    public Ticket TicketInfo { get; set; }
    public bool IsSbp { get; set; }
}
