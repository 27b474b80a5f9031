/*
 * State of one signing session for a ticket: the short code sent and its SMS id, the link, the
 * validity and resend deadlines for code and link, how often the link was opened, whether the code
 * check succeeded, and whether the record is active.
 */
using System;

namespace drarotor.pawn.Dto.PartnerSign;

public class PartnerSignInfoDto
{
    public int Id { get; set; }
    public DateTime CodeCrateDate { get; set; }
    public DateTime CodeAvailableTo { get; set; }
    public DateTime UrlCrateDate { get; set; }
    public DateTime UrlAvailableTo { get; set; }
    public string TicketNum { get; set; }
    public string PartnerCode { get; set; }
    public string PartnerPhone { get; set; }
    public string ShortCode { get; set; }
    public string SmsId { get; set; }
    public int UrlOpenCount { get; set; }
    public bool IsCheckSuccess { get; set; }
    public string Url { get; set; }
    public DateTime CodeResendAvailableTo { get; set; }
    public bool IsActive { get; set; }
    public PartnerSignTypeEnum PartnerSignType { get; set; }
    public string AddAgreementNum { get; set; }
}
