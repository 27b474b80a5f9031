/*
 * Asks for tickets by partner code; a null Type leaves the type unset.
 */
namespace drarotor.pawn.Dto.ApiModels.Api
{
    public class GetTicketsRequest
    {
        public string PartnerCode { get; set; }
        public int? Type { get; set; }
    }
}
