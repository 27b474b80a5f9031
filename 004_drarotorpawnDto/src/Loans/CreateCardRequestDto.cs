/*
 * Inputs for card creation: partner, numeric request number, platform, payment method, currency
 * and holder details.
 */
using drarotor.pawn.Dto.Sap;

namespace drarotor.pawn.Dto.Loans
{
    /// <summary>
    /// Данные для запроса метода Loans.CreateCard
    /// </summary>
    public class CreateCardRequestDto
    {
        public string Partner { get; set; }
        public int RequestNumber { get; set; }
        /// <summary>
        /// Nullable, so the platform may be left unset.
        /// </summary>
        public PlatformType? PlatformType { get; set; }
        public string PaymentMethod { get; set; }
        public string Currency { get; set; }
        public string FullName { get; set; }
        public string Phone { get; set; }
    }
}
