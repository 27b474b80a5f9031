/*
 * Actions of the bonus gift process: Info or Give.
 */
namespace drarotor.pawn.Dto.BonusGiftProcess
{
    public enum BonusGiftProcessAction
    {
        Info,
        Give
    }
}
