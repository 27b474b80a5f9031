/*
 * Client data like ClientSap, but with readable property names and an IsOk flag, and without the
 * agreement list.
 */
namespace drarotor.pawn.Dto.Sap;

public class ClientSapDto: BaseSapResponse
{
    public bool IsOk { get; set; }
    public string Partner { get; set; }
    public string Surname { get; set; }
    public string Name { get; set; }
    public string MiddleName { get; set; }
    public string BirthDate { get; set; }
    public string CreateDate { get; set; }
    public string IdNumber { get; set; }
    public decimal CustCoverAcc { get; set; }
    public string Phone { get; set; }
    public string Email { get; set; }
    public bool IsPens { get; set; }
    public bool IsDocError  { get; set; }
}
