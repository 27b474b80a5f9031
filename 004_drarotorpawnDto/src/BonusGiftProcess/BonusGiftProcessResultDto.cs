/*
 * Result of a bonus gift action: a success flag, message and receiver info, plus the amounts given
 * split into all, base and extra, on top of the inherited info fields.
 */
namespace drarotor.pawn.Dto.BonusGiftProcess
{
    public class BonusGiftProcessResultDto : BonusGiftProcessInfoDto
    {
        public bool IsOk { get; set; }
        public string Message { get; set; }
        public string ReceiverInfo { get; set; }
        public decimal AllBonusesGiven { get; set; } = 0.0m;
        public decimal BonusesGiven { get; set; } = 0.0m;
        public decimal ExtraBonusesGiven { get; set; } = 0.0m;
    }
}
