/*
 * Request for stores that match a set of Depo values.
 */
using System.Collections.Generic;

namespace drarotor.pawn.Dto.Store
{
    public class GetStoreRequestDto
    {
        public IEnumerable<string> Depo { get; set; }
    }
}
