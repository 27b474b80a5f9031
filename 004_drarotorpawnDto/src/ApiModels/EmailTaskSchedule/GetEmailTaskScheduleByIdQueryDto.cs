/*
 * Selects one email task schedule by its integer id.
 */
namespace drarotor.pawn.Dto.ApiModels.EmailTaskSchedule
{
    public class GetEmailTaskScheduleByIdQueryDto : BaseQueryParams
    {
        public int Id { get; set; }
    }
}
