/*
 * Input for creating a notification: text fields, a date, an all-users flag and raw image bytes,
 * on top of BaseQueryParams.
 */
using System;

using drarotor.pawn.Dto.ApiModels;

namespace drarotor.pawn.Dto.Notification
{
    public class InsertNotificationDto : BaseQueryParams
    {
        public string Code
        {
            get;
            set;
        }

        public string Name
        {
            get;
            set;
        }

        /// <summary>
        /// Date is not nullable, so an unset Date arrives as DateTime.MinValue rather than null.
        /// </summary>
        public DateTime Date
        {
            get;
            set;
        }

        public string Comment
        {
            get;
            set;
        }

        public string DescriptionHtml
        {
            get;
            set;
        }

        public bool IsForAllUsers
        {
            get;
            set;
        }

        public byte[] Img
        {
            get;
            set;
        }
    }
}
