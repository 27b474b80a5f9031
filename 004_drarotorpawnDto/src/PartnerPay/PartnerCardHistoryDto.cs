namespace drarotor.pawn.Dto.PartnerPay
{
    /// <summary>
    /// Card operation history entry. InvoiceId and PartnerCardId are nullable, and Error with
    /// ErrorBody describe a failure.
    /// </summary>
    public class PartnerCardHistoryDto
    {
        public string PartnerCode { get; set; }
        public int ShopId { get; set; }
        public int ShopScid { get; set; }
        public long? InvoiceId { get; set; }
        public int? PartnerCardId { get; set; }
        public PaymentVendorType PaymentVendorType { get; set; }
        /// <summary>
        /// текст ошибки
        /// </summary>
        public string Error { get; set; }
        /// <summary>
        /// дополнительное описание ошибки для понимания причин
        /// </summary>
        public string ErrorBody { get; set; }
    }
}
