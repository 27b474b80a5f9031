/*
 * Carries an edit to an SMS task schedule: Id, cron data, flags, active window, and the sender
 * type, phone and message templates. It lacks the display texts and execution times that the read
 * DTO carries, and it shares its two interfaces with that DTO.
 */
using System;

namespace drarotor.pawn.Dto.ApiModels.SmsTaskSchedule
{
    public class UpdateSmsTaskScheduleDto : BaseQueryParams, ISmsTaskScheduleDto, ISmsTaskScheduleTemplateData
    {
        public int Id { get; set; }
        public string Name { get; set; }
        public string ExecuteViewName { get; set; }
        public string CronExpression { get; set; }
        public string CronExpressionDesc { get; set; }
        public bool IsActive { get; set; }
        public bool ExtendedStats { get; set; }
        public bool Deleted { get; set; }
        public string SenderTypeTemplate { get; set; }
        public string PhoneTemplate { get; set; }
        public string MessageTextTemplate { get; set; }
        public DateTimeOffset? ActiveStartDate { get; set; }
        public DateTimeOffset? ActiveEndDate { get; set; }
    }
}
