/*
 * Input for inserting a partner notification: a notification id, partner code and guid, a months
 * count that defaults to 0, and the insert type.
 */
using drarotor.pawn.Dto.PartnerNotification;
namespace drarotor.pawn.Dto.ApiModels.PartnerNotification
{
    public class InsertPartnerNotificationDto : BaseQueryParams
    {
        public int NotificationId { get; set; }
        public string PartnerCode { get; set; }
        public string Guid { get; set; }
        public int LastMonthsCountAuthorized { get; set; } = 0;
        public InsertPartnerNotificationType InsertPartnerNotificationType { get; set; }
    }
}
