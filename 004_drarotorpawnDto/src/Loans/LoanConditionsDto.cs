using System;

namespace drarotor.pawn.Dto.Loans;

/// <summary>
/// Loan terms in which every field is nullable: the rates, EMinloan, Sgsart, the issue, repayment
/// and end-of-repayment dates, the Longterm and LongtermEnd values, and a conditions URL.
/// </summary>
public class LoanConditionsDto
{
    public decimal? LoanRate { get; set; }
    
    public decimal? EMinloan { get; set; }
    
    public decimal? PrivLoanRate { get; set; }
    
    public string Sgsart { get; set; }
    
    public DateTime? IssueDate { get; set; }
    
    public DateTime? RepaymDate { get; set; }
    
    public DateTime? EndRepaymDate { get; set; }
    
    public int? Longterm { get; set; }
    
    public int? LongtermEnd { get; set; }
    
    public string ConditionsUrl { get; set; }
}
