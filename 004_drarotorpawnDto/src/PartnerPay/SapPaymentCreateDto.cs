/*
 * XML shape of a payment-creation record. Code, time, shop id and both messages map to XML
 * attributes.
 */
using System.Xml.Serialization;

namespace drarotor.pawn.Dto.PartnerPay
{
    public class SapPaymentCreateDto
    {
        [XmlAttribute("code")]
        public string Code { get; set; }
        [XmlAttribute("performedDatetime")]
        public string PerformedDatetime { get; set; }

        /// <summary>
        /// This property has no XmlAttribute, so XmlSerializer writes InvoiceId as a child element.
        /// </summary>
        public string InvoiceId { get; set; }

        [XmlAttribute("shopId")]
        public string ShopId { get; set; }
        [XmlAttribute("message")]
        public string Message { get; set; }
        [XmlAttribute("techMessage")]
        public string TechMessage { get; set; }
    }
}
