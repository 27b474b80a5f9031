/*
 * Identifies by integer id the notification to delete, along with the base query parameters.
 */
namespace drarotor.pawn.Dto.ApiModels.Notification
{
    public class DeleteNotificationDto : BaseQueryParams
    {
        public int Id { get; set; }
    }
}
