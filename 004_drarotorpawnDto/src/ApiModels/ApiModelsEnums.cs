/*
 * API sort directions and error kinds; numeric values follow declaration order, starting at 0.
 */
namespace drarotor.pawn.Dto.ApiModels
{
    public enum SortDirectionType
    {
        Asc,
        Desc
    }

    public enum BaseSetErrorType
    {
        NotFound,
        InvalidQuery
    }
}
