/*
 * Carries a partner code as the only parameter of a client query.
 */
namespace drarotor.pawn.Dto.ApiModels.Api
{
    public class GetClientQuery
    {
        public string PartnerCode { get; set; }
    }
}
