/*
 * Request to act on a bonus gift, sent for a receiver phone under a partner code, with an action,
 * an amount and a comment.
 */
using System;

namespace drarotor.pawn.Dto.BonusGiftProcess
{
    public class BonusGiftProcessRequestDto
    {
        /// <summary>
        /// Length limit for Comment. This class itself does not check or truncate the comment.
        /// </summary>
        public const int CommentMaxLenght = 1000;

        public string PartnerCode { get; set; }
        public string ReceiverPhone { get; set; }
        public BonusGiftProcessAction Action { get; set; }
        /// <summary>
        /// Может быть не задано, если <see cref="Action"/>=Info.
        /// </summary>
        public Decimal? BonusAmount { get; set; }
        public string Comment { get; set; }
    }
}
