/*
 * Tasks are either manual or scheduled.
 */
namespace drarotor.pawn.Dto.PushupFeature
{
    public enum TaskType
    {
        Manual,
        Scheduled
    }
}
