/*
 * Extends the settings with the maximum amount that can be given, plus the bonus amount split into
 * base, extra and all, each defaulting to zero.
 */
using System;

namespace drarotor.pawn.Dto.BonusGiftProcess
{
    public class BonusGiftProcessInfoDto : BonusGiftProcessSettingsDto
    {
        public Decimal? MaxBonusAmountCanBeGiven { get; set; }
        public decimal BonusAmount { get; set; } = 0.0m;
        public decimal BonusAmountExtra { get; set; } = 0.0m;
        public decimal BonusAmountAll { get; set; } = 0.0m;
    }
}
