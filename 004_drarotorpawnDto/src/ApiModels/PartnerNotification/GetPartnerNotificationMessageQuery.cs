/*
 * Pages the partner notification messages for one notification id and guid; Page and ItemsPerPage
 * set which slice comes back.
 */
namespace drarotor.pawn.Dto.ApiModels.PartnerNotification
{
    public class GetPartnerNotificationMessageQuery : BaseQueryParams
    {
        public int NotificationId { get; set; }
        public string Guid { get; set; }
        public int LastMonthsCountAuthorized { get; set; }
        public int Page { get; set; }
        public int ItemsPerPage { get; set; }
    }
}
