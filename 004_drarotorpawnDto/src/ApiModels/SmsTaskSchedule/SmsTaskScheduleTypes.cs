/*
 * SMS schedule sort key and two empty marker interfaces for DTOs and template data.
 */
namespace drarotor.pawn.Dto.ApiModels.SmsTaskSchedule;

public enum SmsTaskScheduleSortType
{
    Name
}

public interface ISmsTaskScheduleDto
{
}

public interface ISmsTaskScheduleTemplateData
{
}
