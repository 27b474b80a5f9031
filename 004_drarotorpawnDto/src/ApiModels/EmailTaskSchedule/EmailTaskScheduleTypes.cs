/*
 * Email schedule sort key and two empty marker interfaces for DTOs and template data.
 */
namespace drarotor.pawn.Dto.ApiModels.EmailTaskSchedule;

public enum EmailTaskScheduleSortType
{
    Name
}

public interface IEmailTaskScheduleDto
{
}

public interface IEmailTaskScheduleTemplateData
{
}
