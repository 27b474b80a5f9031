/*
 * Names by id the push task schedule to delete, on top of the base query parameters.
 */
namespace drarotor.pawn.Dto.ApiModels.PushTaskSchedule
{
    public class DeletePushTaskScheduleDto : BaseQueryParams
    {
        public int Id { get; set; }
    }
}
