/*
 * Request for a partner's tickets, with an optional state type.
 */
using System;

namespace drarotor.pawn.Dto.Tickets
{
    public class TicketsRequestDto
    {
        public string Partner { get; set; }
        public TicketStateTypeEnum? Type { get; set; }
    }
}
