/*
 * Batch form of the actual-partner query; it takes a read-only list of codes.
 */
using System.Collections.Generic;

namespace drarotor.pawn.Dto.ApiModels.Partner
{
    public class GetActualPartnersQueryDto : BaseQueryParams
    {
        public IReadOnlyList<string> Codes { get; set; }
    }
}
