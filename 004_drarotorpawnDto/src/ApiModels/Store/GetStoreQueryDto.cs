/*
 * Requests a single store by Id, with the inherited Token.
 */
namespace drarotor.pawn.Dto.ApiModels.Store;

public class GetStoreQueryDto: BaseQueryParams
{
    public int Id { get; set; }
}
