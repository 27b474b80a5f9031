/*
 * Sorted query for the sub-tasks of one push task. Its optional filters are a date range, text,
 * code, number, URL and delivery status, and a null filter stays unset.
 */
using System;
using drarotor.pawn.Dto.PushupFeature;

namespace drarotor.pawn.Dto.ApiModels.PartnerPushNotification
{
    public class GetPushSubTaskQueryDto : BaseQueryRequest<PushSubTaskSortType>
    {
        public int PushTaskId { get; set; }
        public DateTime? DateFrom { get; set; }
        public DateTime? DateTo { get; set; }
        public string Text { get; set; }
        public string Code { get; set; }
        public string Number { get; set; }
        public string Url { get; set; }
        public DeliveryStatus? DeliveryStatus { get; set; }
    }
}
