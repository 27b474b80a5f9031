/*
 * Signing states numbered 0 to 5. The same names in ExtendedSignStateEnum have values one higher.
 */
namespace drarotor.pawn.ViewModels.Loans
{
    public enum SignStateEnum
    {
        None = 0,
        SendNotification = 1,
        SendNotificationGetResult = 2,
        SendSms = 3,
        SendSmsTimeOut = 4,
        LoanClose = 5
    }
}
