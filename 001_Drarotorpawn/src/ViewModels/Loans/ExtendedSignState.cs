/*
 * Mirrors SignStateEnum with an extra Loading at the start. Because numbering is implicit, None is
 * 1 here.
 */
namespace drarotor.pawn.ViewModels.Loans
{
    public enum ExtendedSignStateEnum
    {
        Loading,
        None,
        SendNotification,
        SendNotificationGetResult,
        SendSms,
        SendSmsTimeOut,
        LoanClose
    }
}
