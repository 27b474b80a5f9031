/*
 * Carries the same fields as InsertStoreDto plus Id, which identifies the store being updated.
 */
namespace drarotor.pawn.Dto.ApiModels.Store;

public class UpdateStoreDto: BaseQueryParams
{
    public int Id { get; set; }
    
    public string StoreConsSapCode { get; set; }
    
    public string Address { get; set; }
    
    public string Name { get; set; }
    
    public string Territorialdirection { get; set; }
    
    public string RateUrl { get; set; }
}
