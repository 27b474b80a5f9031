/*
 * Base response with a service-error flag that starts false, plus a message;
 * ClientAuthorizationCodeInfo extends it.
 */
namespace drarotor.pawn.Dto
{
    public class BaseSapResponse
    {
        public bool IsServiceError { get; set; } = false;

        public string Message { get; set; }
    }
}
