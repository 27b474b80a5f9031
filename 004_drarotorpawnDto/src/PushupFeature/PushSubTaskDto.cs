/*
 * One push message within a push task, with its delivery status and send time; PushTask points
 * back to the parent task.
 */
using System;

namespace drarotor.pawn.Dto.PushupFeature
{
    public class PushSubTaskDto
    {
        public int Id { get; set; }
        public int PushTaskId { get; set; }
        public string Text { get; set; }
        public DeliveryStatus DeliveryStatus { get; set; }
        public DateTime? DateSent { get; set; }
        public string Code { get; set; }
        public string Number { get; set; }
        public string Url { get; set; }
        public PushTaskDto PushTask { get; set; }
    }
}
