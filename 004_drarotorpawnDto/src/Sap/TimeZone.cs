/*
 * Time zone record from SAP with two integer and two text fields.
 */
namespace drarotor.pawn.Dto.Sap
{
    public class TimeZone
    {
        public int EDelta { get; set; }
        public int EMinutes { get; set; }
        public string EName { get; set; }
        public string EZone { get; set; }
    }
}
