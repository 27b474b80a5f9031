/*
 * Groups four integer endpoint identifiers for an account, one for each kind of operation.
 */
namespace drarotor.pawn.Dto.ApiModels.AlfaBank
{
    public class AlfaAccountEndpoints
    {
        public int Payment { get; set; }
        public int AddingCard { get; set; }
        public int Payout { get; set; }
        public int DirectPayout { get; set; }
    }
}
