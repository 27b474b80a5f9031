/*
 * One failed email sub-task: the id of its task, the delivery status, the address and the error
 * text.
 */
using drarotor.pawn.Dto.PushupFeature;
namespace drarotor.pawn.Dto.EmailupFeature
{
    public class FailedEmailSubTaskDto
    {
        public int EmailTaskId { get; set; }
        public DeliveryStatus DeliveryStatus { get; set; }
        public string Email { get; set; }
        public string Error { get; set; }
    }
}
