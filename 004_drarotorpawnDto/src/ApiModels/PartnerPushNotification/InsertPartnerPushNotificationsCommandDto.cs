/*
 * Batches several InsertPartnerPushNotificationDto items into one command as a read-only list.
 */
using System.Collections.Generic;

namespace drarotor.pawn.Dto.ApiModels.PartnerPushNotification
{
    public class InsertPartnerPushNotificationsCommandDto : BaseQueryParams
    {
        public IReadOnlyList<InsertPartnerPushNotificationDto> ParnerPushNotifications { get; set; }
    }
}
