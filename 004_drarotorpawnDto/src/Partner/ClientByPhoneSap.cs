/*
 * SAP reply to a phone lookup: a match count plus one client.
 */
using drarotor.pawn.Dto.Sap;

namespace drarotor.pawn.Dto.Partner;

public class ClientByPhoneSap : BaseSapResponse
{
    public int Count { get; set; }
    public ClientSap Client { get; set; }
}
