/*
 * Request for one ticket by ticket code and partner.
 */
namespace drarotor.pawn.Dto.Tickets
{
    public class TicketRequestDto
    {
        public string TicketCode { get; set; }
        
        public string Partner { get; set; }
    }
}
