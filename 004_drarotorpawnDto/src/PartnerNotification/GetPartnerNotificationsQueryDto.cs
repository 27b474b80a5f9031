/*
 * Query for listing partner-notification links; the sort names match PartnerNotificationDto's
 * PartnerCode and its Notification Code, Name and Date.
 */
using drarotor.pawn.Dto.ApiModels;

namespace drarotor.pawn.Dto.PartnerNotification
{
    public enum PartnerNotificationSortType
    {
        ByPartnerCode,

        ByNotificationCode,

        ByNotificationName,

        ByNotificationDate
    }

    public class GetPartnerNotificationsQueryDto : BaseQueryRequest<PartnerNotificationSortType>
    {

    }
}
