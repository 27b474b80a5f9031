/*
 * Partner list query that adds nothing beyond the base request sorted by PartnerSortType.
 */
using drarotor.pawn.Dto.Partner;
namespace drarotor.pawn.Dto.ApiModels.Partner
{
    public class GetPartnersQueryDto : BaseQueryRequest<PartnerSortType>
    {
    }
}
