/*
 * Records a named lock: whether it is held, when it was taken and by whom.
 */
using System;

namespace drarotor.pawn.Dto.PartnerPay
{
    public class OperationLockDto
    {
        public int Id { get; set; }
        public string LockName { get; set; }
        public bool IsLocked { get; set; }
        public DateTime LockedAt { get; set; }
        public string LockedBy { get; set; }
    }
}
