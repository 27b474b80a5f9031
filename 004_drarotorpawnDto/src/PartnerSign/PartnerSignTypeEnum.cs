/*
 * Partner signing goes either by SMS or by URL.
 */
namespace drarotor.pawn.Dto.PartnerSign;

public enum PartnerSignTypeEnum
{
    Sms,
    Url
}
