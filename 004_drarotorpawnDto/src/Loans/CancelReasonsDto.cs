using System.Collections.Generic;

namespace drarotor.pawn.Dto.Loans
{
    /// <summary>
    /// Reasons are keyed by an integer code. The dictionary is not initialised here, so it is null
    /// until set.
    /// </summary>
    public class CancelReasonsDto
    {
        /// <summary>
        /// причина, который вернул сап
        /// </summary>
        public Dictionary<int, string> CancelReasons { get; set; }
    }
}
