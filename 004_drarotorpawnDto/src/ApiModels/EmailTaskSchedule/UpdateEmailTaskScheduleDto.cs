/*
 * Carries an edit to an email task schedule: the same fields as the insert DTO plus the Id of the
 * schedule. Execution times and view display texts are absent, so this type cannot set them. It
 * shares the schedule and template interfaces with the insert and read DTOs.
 */
using System;

namespace drarotor.pawn.Dto.ApiModels.EmailTaskSchedule
{
    public class UpdateEmailTaskScheduleDto : BaseQueryParams, IEmailTaskScheduleDto, IEmailTaskScheduleTemplateData
    {
        public int Id { get; set; }
        public string Name { get; set; }
        public string ExecuteViewName { get; set; }
        public string CronExpression { get; set; }
        public string CronExpressionDesc { get; set; }
        public bool IsActive { get; set; }
        public bool ExtendedStats { get; set; }
        public bool Deleted { get; set; }
        public string DomainTemplate { get; set; }
        public string FromEmailTemplate { get; set; }
        public string FromNameTemplate { get; set; }
        public string EmailTemplate { get; set; }
        public string SubjectTemplate { get; set; }
        public string DashamailIdTemplate { get; set; }
        public DateTimeOffset? ActiveStartDate { get; set; }
        public DateTimeOffset? ActiveEndDate { get; set; }
    }
}
