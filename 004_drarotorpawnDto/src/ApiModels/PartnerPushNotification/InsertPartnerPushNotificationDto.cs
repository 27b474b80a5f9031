/*
 * Describes one push notification to add for a partner: caption, message, URL, the partner's id
 * and code, a send result flag, whether to keep it off the main screen, and a ToAllActive flag.
 * The static Create factory builds one from arguments.
 */
namespace drarotor.pawn.Dto.ApiModels.PartnerPushNotification
{
    public class InsertPartnerPushNotificationDto : BaseQueryParams
    {
        public bool ToAllActive { get; set; }
        public int PartnerId { get; set; }
        public string PartnerCode { get; set; }
        public string Caption { get; set; }
        public string Message { get; set; }
        public string Url { get; set; }
        public bool DontShowOnMainScreen { get; set; }
        public bool SendSuccess { get; set; }

        /// <summary>
        /// Sets every field except ToAllActive, which keeps its default of false.
        /// dontShowOnMainScreen is optional and is also false when omitted.
        /// </summary>
        public static InsertPartnerPushNotificationDto Create(
            string caption,
            string message,
            string url,
            string partnerCode,
            bool sendSuccess,
            int partnerId,
            bool dontShowOnMainScreen = false)
        {
            return new InsertPartnerPushNotificationDto()
            {
                Caption = caption,
                Message = message,
                Url = url,
                DontShowOnMainScreen = dontShowOnMainScreen,
                PartnerCode = partnerCode,
                SendSuccess = sendSuccess,
                PartnerId = partnerId,
            };
        }
    }
}
