/*
 * Adds nothing to BaseQueryModel<T>. Concrete list queries such as GetStoresDto derive from it.
 */
namespace drarotor.pawn.Dto.ApiModels
{
    public class BaseQueryRequest <T> : BaseQueryModel<T> where T : struct
    {
    }
}
