/*
 * Status of one payment operation for SAP, tied to an invoice and ticket, with a message and
 * vendor type.
 */
using drarotor.pawn.Dto.PartnerPay;

namespace drarotor.pawn.Dto.Sap
{
  public class SapOperationDto
  {
    public long InvoiceId { get; set; }
    public string TicketCode { get; set; }
    public SapOperationStatus Status { get; set; }
    public string Message { get; set; }
    public PaymentVendorType PaymentVendorType { get; set; }
  }
}
