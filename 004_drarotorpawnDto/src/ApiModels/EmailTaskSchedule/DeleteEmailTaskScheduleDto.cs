/*
 * Names by id the email task schedule to delete, on top of the base query parameters.
 */
namespace drarotor.pawn.Dto.ApiModels.EmailTaskSchedule
{
    public class DeleteEmailTaskScheduleDto : BaseQueryParams
    {
        public int Id { get; set; }
    }
}
