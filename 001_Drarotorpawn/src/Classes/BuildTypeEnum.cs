/*
 * Lists the build kinds; only Release makes Config.IsRelease return true.
 */
namespace drarotor.pawn.Classes
{
    public enum BuildTypeEnum
    {
        Debug = 1,
        PredRelease = 2,
        Release = 3
    }
}
