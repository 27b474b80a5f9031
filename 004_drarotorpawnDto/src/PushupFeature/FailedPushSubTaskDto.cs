/*
 * A push subtask that failed: its task id, delivery status, code and error.
 */
namespace drarotor.pawn.Dto.PushupFeature
{
    public class FailedPushSubTaskDto
    {
        public int PushTaskId { get; set; }
        public DeliveryStatus DeliveryStatus { get; set; }
        public string Code { get; set; }
        public string Error { get; set; }
    }
}
