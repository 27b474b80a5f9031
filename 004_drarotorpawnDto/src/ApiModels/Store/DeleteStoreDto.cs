/*
 * Identifies the store to delete by Id, along with the inherited Token.
 */
namespace drarotor.pawn.Dto.ApiModels.Store;

public class DeleteStoreDto: BaseQueryParams
{
    public int Id { get; set; }
}
