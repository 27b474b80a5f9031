/*
 * Steps of a loan flow, from SelectPz through SelectCard and View to Finish.
 */
namespace drarotor.pawn.ViewModels.Loans
{
    public enum LoanStepTypeEnum
    {
        SelectPz,
        SelectSum,
        Confirm,
        SelectCard,
        View,
        Deleted,
        Finish
    }
}
