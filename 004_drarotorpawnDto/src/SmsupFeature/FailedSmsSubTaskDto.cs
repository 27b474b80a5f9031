/*
 * An SMS subtask that failed: its task id, delivery status, phone and error text.
 */
using drarotor.pawn.Dto.PushupFeature;
namespace drarotor.pawn.Dto.SmsupFeature
{
    public class FailedSmsSubTaskDto
    {
        public int SmsTaskId { get; set; }
        public DeliveryStatus DeliveryStatus { get; set; }
        public string Phone { get; set; }
        public string Error { get; set; }
    }
}
