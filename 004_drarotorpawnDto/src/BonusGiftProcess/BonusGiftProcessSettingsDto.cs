/*
 * Holds the minimum bonus amount that can be given, as a nullable decimal.
 */
using System;

namespace drarotor.pawn.Dto.BonusGiftProcess
{
    public class BonusGiftProcessSettingsDto
    {
        public Decimal? MinBonusAmountCanBeGiven { get; set; }
    }
}
