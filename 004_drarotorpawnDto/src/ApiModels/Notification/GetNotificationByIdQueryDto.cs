/*
 * Requests one notification by its integer id, plus the base query parameters.
 */
namespace drarotor.pawn.Dto.ApiModels.Notification
{
    public class GetNotificationByIdQueryDto : BaseQueryParams
    {
        public int Id { get; set; }
    }
}
