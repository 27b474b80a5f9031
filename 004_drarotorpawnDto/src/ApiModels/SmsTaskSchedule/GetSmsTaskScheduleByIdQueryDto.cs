/*
 * Requests a single SMS task schedule by Id, with the inherited Token.
 */
namespace drarotor.pawn.Dto.ApiModels.SmsTaskSchedule;

public class GetSmsTaskScheduleByIdQueryDto: BaseQueryParams
{
    public int Id { get; set; }
}
