/*
 * One store: id, SAP code, address, name, territorial direction, rate link and Depo value.
 */
namespace drarotor.pawn.Dto.Store
{
    public class StoreDto
    {
        public int Id { get; set; }
        public string StoreConsSapCode { get; set; }
        public string Address { get; set; }
        public string Name { get; set; }
        public string Territorialdirection { get; set; }//Профит
        public string RateUrl { get; set; }
        public string Depo { get; set; }
    }
}
