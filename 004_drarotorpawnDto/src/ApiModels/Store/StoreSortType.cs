/*
 * Store lists have a single sort key, Name.
 */
namespace drarotor.pawn.Dto.ApiModels.Store;

public enum StoreSortType
{
    Name
}
