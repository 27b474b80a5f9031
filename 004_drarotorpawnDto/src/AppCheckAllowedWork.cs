/*
 * Result of a check on whether the app may work, plus a message.
 */
namespace drarotor.pawn.Dto
{
    public class AppCheckAllowedWork
    {
        public bool CanWork { get; set; }

        public string Message { get; set; }
    }
}
