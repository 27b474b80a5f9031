/*
 * Wraps a sequence of PzInfo items with a count worked out once.
 */
using System.Collections.Generic;
using System.Linq;

namespace drarotor.pawn.Dto.Sap;

public class PzInfoSet
{
    public IEnumerable<PzInfo> Items { get; set; }
    public int Count { get; set; }

    public PzInfoSet(IEnumerable<PzInfo> pzInfos)
    {
        // Null input becomes an empty list, so Count is 0. Count is not updated if Items is
        // replaced later.
        Items = pzInfos ?? new List<PzInfo>();
        Count = Items.Count();
    }
}
