/*
 * Sorted push task query with an optional date range, header text, task status and task type; a
 * null field stays unset.
 */
using System;
using drarotor.pawn.Dto.PushupFeature;

namespace drarotor.pawn.Dto.ApiModels.PartnerPushNotification
{
    public class GetPushTaskQueryDto : BaseQueryRequest<PushTaskSortType>
    {
        public DateTime? DateFrom { get; set; }
        public DateTime? DateTo { get; set; }
        public string Header { get; set; }
        public TaskStatus? Status { get; set; }
        public TaskType? TaskType { get; set; }
    }
}
