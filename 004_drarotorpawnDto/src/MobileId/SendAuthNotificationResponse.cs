/*
 * Notification-based authentication result. Beyond BaseResult, it holds the same identity fields
 * as MobileIdCheckAuthorizeResponse, plus IsAuthSuccess and NotificationGuid.
 */
using drarotor.pawn.Dto.Sap;

namespace drarotor.pawn.Dto.MobileId
{
    public class SendAuthNotificationResponse : BaseResult
    {
        public bool IsAuthSuccess { get; set; }

        public string PartnerCode { get; set; }

        public string Phone { get; set; }

        public string FirstName { get; set; }

        public string MiddleName { get; set; }

        public string LastName { get; set; }

        public bool IsPens { get; set; }

        public bool IsDocError { get; set; }

        public string NotificationGuid { get; set; }
    }
}
