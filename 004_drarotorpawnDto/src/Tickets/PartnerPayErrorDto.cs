using System;
using drarotor.pawn.Dto.PartnerPay;

namespace drarotor.pawn.Dto.Tickets;

/// <summary>
/// Failed payment record. InvoiceId may be null, and PaymentVendorType names the vendor.
/// </summary>
public class PartnerPayErrorDto
{
    public int Id { get; set; } // ID записи
    public decimal Sum { get; set; } // Сумма полученной выписки
    public string Account { get; set; } // Счет клиента
    public string TicketCode { get; set; } // Код ПЗ
    public long? InvoiceId { get; set; } // InvoiceId
    public DateTime Date { get; set; } // Дата
    public string Message { get; set; } // Текст ошибки
    public PaymentVendorType PaymentVendorType { get; set; }
}
