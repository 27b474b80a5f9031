/*
 * Push schedule sort key and two empty marker interfaces for DTOs and template data.
 */
namespace drarotor.pawn.Dto.ApiModels.PushTaskSchedule;

public enum PushTaskScheduleSortType
{
    Name
}

public interface IPushTaskScheduleDto
{
}

public interface IPushTaskScheduleTemplateData
{
}
