/*
 * Result of a signing code check: a success flag and error text.
 */
namespace drarotor.pawn.Dto.PartnerSign;

public class PartnerSignCheckCodeResponse
{
    public bool IsSuccess { get; set; }
    public string ErrorInfo { get; set; }
}
