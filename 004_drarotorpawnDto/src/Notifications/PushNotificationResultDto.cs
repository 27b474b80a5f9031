/*
 * Push send outcome. The subclass adds IsPushSent, which is reported separately from IsSuccess.
 */
namespace drarotor.pawn.Dto.Notifications
{
    public class PushNotificationResultDto
    {
        public bool IsSuccess { get; set; }
        public string ErrorMessage { get; set; }
    }

    public class PushNotificationSendResultDto : PushNotificationResultDto
    {
        public bool IsPushSent { get; set; }
    }
}
