/*
 * Record of one email under an email task: its text, address, delivery status, send time and error
 * text. DateSent is nullable, so a record can exist without a send time.
 */
using System;
using drarotor.pawn.Dto.PushupFeature;

namespace drarotor.pawn.Dto.EmailupFeature
{
    public class EmailSubTaskDto
    {
        public int Id { get; set; }
        public int EmailTaskId { get; set; }
        public string Text { get; set; }
        public DeliveryStatus DeliveryStatus { get; set; }
        public DateTime? DateSent { get; set; }
        public string Email { get; set; }
        public string Error { get; set; }
        public EmailTaskDto EmailTask { get; set; }
    }
}
