/*
 * A partner's loan request with its number, status code and creation date, NewSecnumb, and an
 * expiry split into a date and a separate TimeSpan time.
 */
using System;

namespace drarotor.pawn.Dto.Loans;

public class LoanDto
{
    public string Partner { get; set; }
    
    public int RequestNumber { get; set; }
    
    public int StatusRequest { get; set; }
    
    public DateTime RequestDateCr { get; set; }
    
    public string NewSecnumb { get; set; }
    
    public DateTime ExpireDate { get; set; }
    
    public TimeSpan ExpireTime { get; set; }
}
