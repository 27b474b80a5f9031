/*
 * Paged store list query sorted by StoreSortType. HasRateUrl is nullable, so it may be left unset.
 */
namespace drarotor.pawn.Dto.ApiModels.Store;

public class GetStoresDto:  BaseQueryRequest<StoreSortType>
{
    public bool? HasRateUrl { get; set; }
}
