/*
 * Request for a ticket's agreements by ticket code.
 */
namespace drarotor.pawn.Dto.Tickets
{
    public class AgreementsRequestDto
    {
        public string TicketCode { get; set; }
    }
}
