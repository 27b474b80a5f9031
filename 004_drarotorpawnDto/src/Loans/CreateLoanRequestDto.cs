/*
 * Loan creation request from a partner: credit rating, requested amount, profit, promo fields, a
 * bonus-use flag, Burks, EMinLoan, a promo type and the list of LoanItem entries.
 */
using System.Collections.Generic;

namespace drarotor.pawn.Dto.Loans;

public class CreateLoanRequestDto
{
    public string Partner { get; set; }
    
    public string CrRating { get; set; }
  
    public decimal NewLoanreq { get; set; }
    
    public decimal Profit { get; set; }
    
    public string Promokod { get; set; }
    
    public string Promo { get; set; }
    
    public bool UseBonuses { get; set; }
    
    public string Burks { get; set; }
    
    public decimal EMinLoan { get; set; }
    
    public int PromoType { get; set; }

    public List<LoanItem> Items { get; set; }
}
