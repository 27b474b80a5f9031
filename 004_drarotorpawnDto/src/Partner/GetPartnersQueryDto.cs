/*
 * Query for listing partners; each sort name matches a PartnerDto property, and unset sorting is
 * ByCode, value 0.
 */
using drarotor.pawn.Dto.ApiModels;

namespace drarotor.pawn.Dto.Partner
{
    public enum PartnerSortType
    {
        ByCode,

        ByDeviceId,

        ByToken,

        ByAndroidKey,

        ByAppleKey,

        ByLastLoginDate,

        ByAuthCodeCreatedDate,

        ByAuthorizationAttemptCount
    }

    public class GetPartnersQueryDto : BaseQueryRequest<PartnerSortType>
    {

    }
}
