/*
 * Request data for an SBP payout check: partner code and loan number.
 */
namespace drarotor.pawn.Dto.Mobile
{
    public class MobileIsSbpPayoutAllowedRequestDto: BaseDataRequest
    {
        public string PartnerCode { get; set; }

        public int LoanNum { get; set; }
    }
}
