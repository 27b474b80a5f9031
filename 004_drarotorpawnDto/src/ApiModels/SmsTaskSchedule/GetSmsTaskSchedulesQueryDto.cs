/*
 * Paged, searchable and sortable schedule list query. IsActive is nullable, so it can be left
 * unset.
 */
namespace drarotor.pawn.Dto.ApiModels.SmsTaskSchedule;

public class GetSmsTaskSchedulesQueryDto: BaseQueryRequest<SmsTaskScheduleSortType>
{
    public bool? IsActive { get; set; }
}
