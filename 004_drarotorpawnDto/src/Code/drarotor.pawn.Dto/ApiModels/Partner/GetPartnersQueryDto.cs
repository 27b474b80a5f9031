namespace drarotor.pawn.Dto.ApiModels.Partner
{
    public class GetPartnersQueryDto : BaseQueryRequest<PartnerSortType>
    {
    }
}
