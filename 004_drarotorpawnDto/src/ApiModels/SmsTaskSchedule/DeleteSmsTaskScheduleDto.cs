/*
 * Names the SMS task schedule to delete by Id, along with the inherited Token.
 */
namespace drarotor.pawn.Dto.ApiModels.SmsTaskSchedule;

public class DeleteSmsTaskScheduleDto: BaseQueryParams
{
    public int Id { get; set; }
}
