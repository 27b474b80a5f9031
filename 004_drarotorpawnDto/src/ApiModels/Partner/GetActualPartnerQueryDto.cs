/*
 * Asks for the actual partner that matches a single partner code.
 */
namespace drarotor.pawn.Dto.ApiModels.Partner
{
    public class GetActualPartnerQueryDto : BaseQueryParams
    {
        public string Code { get; set; }
    }
}
