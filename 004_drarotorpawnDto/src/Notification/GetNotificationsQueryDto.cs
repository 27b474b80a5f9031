/*
 * Sort options and a query request for listing notifications; the sort names match
 * InsertNotificationDto's Code, Name and Date.
 */
using drarotor.pawn.Dto.ApiModels;

namespace drarotor.pawn.Dto.Notification
{
    public enum NotificationSortType
    {
        ByCode,

        ByName,

        ByDate
    }

    public class GetNotificationsQueryDto : BaseQueryRequest<NotificationSortType>
    {
        public bool IsForAllUsers
        {
            get;
            set;
        }
    }
}
