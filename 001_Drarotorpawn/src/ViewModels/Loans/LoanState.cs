/*
 * Loan status values: Loading, InProgress, NotInProgress and Error.
 */
namespace drarotor.pawn
{
    public enum LoanState
    {
        Loading,
        InProgress,
        NotInProgress,
        Error
    }
}
