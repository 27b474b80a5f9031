/*
 * Wraps the list of AlfaAccount settings in one configuration object.
 */
using System.Collections.Generic;

namespace drarotor.pawn.Dto.ApiModels.AlfaBank
{
    public class AlfaBankConfig
    {
        public IEnumerable<AlfaAccount> Accounts { get; set; }
    }
}
