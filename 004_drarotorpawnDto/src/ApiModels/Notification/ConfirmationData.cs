/*
 * Records a confirmation code for a partner operation, with its creation time, an optional expiry
 * and an optional push notification id.
 */
using System;

namespace drarotor.pawn.Dto.ApiModels.Notification
{
    public class ConfirmationData
    {
        public long Id { get; set; }
        public string PartnerCode { get; set; }
        public string OperationId { get; set; }
        public string ConfirmationCode { get; set; }
        public DateTimeOffset CreationDate { get; set; }
        public DateTimeOffset? ExpirationDate { get; set; }
        public int? PartnerPushNotificationId { get; set; }
    }
}
