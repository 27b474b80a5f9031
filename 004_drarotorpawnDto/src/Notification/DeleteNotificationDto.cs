/*
 * Request parameters that name, by integer Id, the notification to delete.
 */
using drarotor.pawn.Dto.ApiModels;

namespace drarotor.pawn.Dto.Notification
{
    public class DeleteNotificationDto : BaseQueryParams
    {
        public int Id
        {
            get;
            set;
        }
    }
}
