/*
 * Carries the fields for creating a push task schedule: the cron expression and its description,
 * activity flags and active window, partner code and message templates, and a GenerateReport
 * switch. It has no Id and no execution times. It shares its two interfaces with the read and
 * update push schedule DTOs.
 */
using System;

namespace drarotor.pawn.Dto.ApiModels.PushTaskSchedule
{
    public class InsertPushTaskScheduleDto : BaseQueryParams, IPushTaskScheduleDto, IPushTaskScheduleTemplateData
    {
        public string Name { get; set; }
        public string ExecuteViewName { get; set; }
        public string CronExpression { get; set; }
        public string CronExpressionDesc { get; set; }
        public bool IsActive { get; set; }
        public bool ExtendedStats { get; set; }
        public bool Deleted { get; set; }
        public string PartnerCodeTemplate { get; set; }
        public string MessageHeaderTemplate { get; set; }
        public string MessageTextTemplate { get; set; }
        public string MessageLinkTemplate { get; set; }
        public DateTimeOffset? ActiveStartDate { get; set; }
        public DateTimeOffset? ActiveEndDate { get; set; }
        public bool GenerateReport { get; set; }
    }
}
