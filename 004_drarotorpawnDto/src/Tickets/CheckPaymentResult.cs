/*
 * Payment check result that also says whether a code check is needed.
 */
using drarotor.pawn.Dto.Sap;

namespace drarotor.pawn.Dto.Tickets;

public class CheckPaymentResult : BaseResult
{
    public bool NeedCheckCode { get; set; }
}
