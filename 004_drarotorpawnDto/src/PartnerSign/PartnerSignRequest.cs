using System;

namespace drarotor.pawn.Dto.PartnerSign;

/// <summary>
/// Start of a signing flow. Loan sum, return date and rate are nullable and may be left unset.
/// </summary>
public class PartnerSignRequest : BasePartnerSignLoanRequest
{
    public string Bukrs { get; set; }
    public string PartnerCode { get; set; }
    public string PartnerPhone { get; set; }
    public string TicketCode { get; set; }
    public string AddAgreementNum { get; set; }
    public PartnerSignTypeEnum PartnerSignType { get; set; }
    
    /// <summary>
    /// Сумма займа
    /// </summary>
    public decimal? LoanSum { get; set; }

    /// <summary>
    /// Дата ограничения по возврату
    /// </summary>
    public DateTime? OlpDate { get; set; }

    /// <summary>
    /// Процентная ставка
    /// </summary>
    public decimal? Rate { get; set; }
}
