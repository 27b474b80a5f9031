/*
 * Input for assigning a notification to partners; the type field chooses among the ByFilter,
 * ToPerson and ToAll modes.
 */
using System;

using drarotor.pawn.Dto.ApiModels;

namespace drarotor.pawn.Dto.PartnerNotification
{
    public enum InsertPartnerNotificationType
    {
        ByFilter,

        ToPerson,

        ToAll
    }

    public class InsertPartnerNotificationDto : BaseQueryParams
    {
        public int NotificationId
        {
            get;
            set;
        }

        public string PartnerCode
        {
            get;
            set;
        }

        public string Guid
        {
            get;
            set;
        }

        public int LastMonthsCountAuthorized
        {
            get;
            set;
        }

        /// <summary>
        /// An enum defaults to its first member, so an unset type means ByFilter.
        /// </summary>
        public InsertPartnerNotificationType InsertPartnerNotificationType
        {
            get;
            set;
        }
    }
}
