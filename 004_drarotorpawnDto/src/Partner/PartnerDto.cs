/*
 * Flat partner record: identity, phone, device and push keys, login state and authorization-code
 * bookkeeping.
 */
namespace drarotor.pawn.Dto.Partner
{
    using System;

    public class PartnerDto
    {
        public int Id
        {
            get;
            set;
        }

        public string Code
        {
            get;
            set;
        }

        public string Phone
        {
            get;
            set;
        }

        public string DeviceId
        {
            get;
            set;
        }

        /// <summary>
        /// Token is nullable, so an absent token is null rather than Guid.Empty.
        /// </summary>
        public Guid? Token
        {
            get;
            set;
        }

        public string AndroidKey
        {
            get;
            set;
        }

        public string AppleKey
        {
            get;
            set;
        }

        /// <summary>
        /// This date is null when none is held, and the same holds for AuthCodeCreatedDate.
        /// </summary>
        public DateTime? LastLoginDate
        {
            get;
            set;
        }

        public string LastAuthCode
        {
            get;
            set;
        }

        public DateTime? AuthCodeCreatedDate
        {
            get;
            set;
        }

        /// <summary>
        /// A plain int, so this count reads 0 rather than null when unset.
        /// </summary>
        public int AuthorizationAttemptCount
        {
            get;
            set;
        }
    }
}
