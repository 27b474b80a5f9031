/*
 * Sorted push schedule query; because IsActive is nullable, a caller can leave the activity filter
 * unset.
 */
namespace drarotor.pawn.Dto.ApiModels.PushTaskSchedule
{
    public class GetPushTaskSchedulesQueryDto : BaseQueryRequest<PushTaskScheduleSortType>
    {
        public bool? IsActive { get; set; }
    }
}
