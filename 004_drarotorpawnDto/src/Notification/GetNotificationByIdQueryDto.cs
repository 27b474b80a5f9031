/*
 * Request parameters that name, by integer Id, a single notification to fetch.
 */
using drarotor.pawn.Dto.ApiModels;

namespace drarotor.pawn.Dto.Notification
{
    public class GetNotificationByIdQueryDto : BaseQueryParams
    {
        public int Id
        {
            get;
            set;
        }
    }
}
