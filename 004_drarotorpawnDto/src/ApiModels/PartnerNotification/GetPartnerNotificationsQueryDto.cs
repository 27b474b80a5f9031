/*
 * Partner notification list query sorted by PartnerNotificationSortType, with no extra fields.
 */
using drarotor.pawn.Dto.PartnerNotification;
namespace drarotor.pawn.Dto.ApiModels.PartnerNotification
{
    public class GetPartnerNotificationsQueryDto : BaseQueryRequest<PartnerNotificationSortType>
    {
    }
}
