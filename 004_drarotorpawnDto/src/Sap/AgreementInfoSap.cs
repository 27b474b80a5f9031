/*
 * Agreement record from SAP in which all six fields, including Erdat, are kept as strings.
 */
namespace drarotor.pawn.Dto.Sap;

public class AgreementInfoSap
{
    public string Secnumb { get; set; }
    public string Paymnum { get; set; }
    public string Erdat { get; set; }
    public string Paytype { get; set; }
    public string SCount { get; set; }
    public string NumbS { get; set; }
}
