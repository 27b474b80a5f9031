/*
 * Sorted schedule query; because IsActive is nullable, a caller can leave the activity filter
 * unset.
 */
namespace drarotor.pawn.Dto.ApiModels.EmailTaskSchedule
{
    public class GetEmailTaskSchedulesQueryDto : BaseQueryRequest<EmailTaskScheduleSortType>
    {
        public bool? IsActive { get; set; }
    }
}
