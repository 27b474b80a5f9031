/*
 * Flattens one partner notification together with its partner and its notification. It starts with
 * the notification's own id, send date and send result. Next come the fields prefixed Partner,
 * which mirror PartnerDto, and then the fields prefixed Notification. SendDate and SendSuccess are
 * nullable, so either can stay unset.
 */
using System;

namespace drarotor.pawn.Dto.ApiModels.PartnerNotification
{
    public class PartnerNotificationDto
    {
        public int Id { get; set; }
        public string PartnerCode { get; set; }
        public int NotificationId { get; set; }
        public DateTime? SendDate { get; set; }
        public bool? SendSuccess { get; set; }
        public string PartnerPhone { get; set; }
        public string PartnerDeviceId { get; set; }
        public Guid? PartnerToken { get; set; }
        public string PartnerAndroidKey { get; set; }
        public string PartnerAppleKey { get; set; }
        public DateTime? PartnerLastLoginDate { get; set; }
        public string PartnerLastAuthCode { get; set; }
        public DateTime? PartnerAuthCodeCreatedDate { get; set; }
        public int PartnerAuthorizationAttemptCount { get; set; }
        public string NotificationCode { get; set; }
        public string NotificationName { get; set; }
        public DateTime? NotificationDate { get; set; }
        public string NotificationComment { get; set; }
        public string NotificationDescriptionHtml { get; set; }
        public bool NotificationIsForAllUsers { get; set; }
    }
}
