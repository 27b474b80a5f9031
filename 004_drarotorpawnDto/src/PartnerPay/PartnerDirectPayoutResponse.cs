/*
 * Reply to a direct payout: an optional invoice id and error text.
 */
namespace drarotor.pawn.Dto.PartnerPay
{
    public class PartnerDirectPayoutResponse
    {
        public long? Id { get; set; }
        public string ErrorMsg { get; set; }
    }
}
