/*
 * Result of a signing request: a success flag and error text.
 */
namespace drarotor.pawn.Dto.PartnerSign;

public class PartnerSignResponse
{
    public bool IsSuccess { get; set; }
    public string ErrorInfo { get; set; }
}
