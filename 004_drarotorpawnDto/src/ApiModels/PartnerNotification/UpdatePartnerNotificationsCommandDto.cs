/*
 * Batches partner notification updates: each item picks a partner notification by Id and carries
 * its send date, its send result, and the Android and iOS tokens.
 */
using System.Collections.Generic;

namespace drarotor.pawn.Dto.ApiModels.PartnerNotification
{
    public class UpdatePartnerNotificationDto
    {
        public int Id { get; set; }
        public System.DateTime? SendDate { get; set; }
        public bool? SendSuccess { get; set; }
        public string NotificationAndroidToken { get; set; }
        public string NotificationIosToken { get; set; }
    }

    public class UpdatePartnerNotificationsCommandDto : BaseQueryParams
    {
        public List<UpdatePartnerNotificationDto> Items { get; set; }
    }
}
