/*
 * One SMS within an SMS task, with delivery status, send time and error; SmsTask points back to
 * the parent task.
 */
using drarotor.pawn.Dto.PushupFeature;
using System;

namespace drarotor.pawn.Dto.SmsupFeature
{
    public class SmsSubTaskDto
    {
        public int Id { get; set; }
        public int SmsTaskId { get; set; }
        public string Text { get; set; }
        public DeliveryStatus DeliveryStatus { get; set; }
        public DateTime? DateSent { get; set; }
        public string Phone { get; set; }
        public string Error { get; set; }
        public SmsTaskDto SmsTask { get; set; }
    }
}
