/*
 * Selects one push task schedule by its integer id.
 */
namespace drarotor.pawn.Dto.ApiModels.PushTaskSchedule
{
    public class GetPushTaskScheduleByIdQueryDto : BaseQueryParams
    {
        public int Id { get; set; }
    }
}
