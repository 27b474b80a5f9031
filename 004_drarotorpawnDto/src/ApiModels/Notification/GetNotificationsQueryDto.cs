/*
 * Sorted notification query that adds a non-nullable IsForAllUsers flag, which is false unless
 * set.
 */
using drarotor.pawn.Dto.Notification;
namespace drarotor.pawn.Dto.ApiModels.Notification
{
    public class GetNotificationsQueryDto : BaseQueryRequest<NotificationSortType>
    {
        public bool IsForAllUsers { get; set; }
    }
}
