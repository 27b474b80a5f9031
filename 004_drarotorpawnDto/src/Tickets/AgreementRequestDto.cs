/*
 * Request for one agreement by number, partner code, PaynumId and SecNum.
 */
namespace drarotor.pawn.Dto.Tickets
{
    public class AgreementRequestDto
    {
        public string AgreementNum { get; set; }
        public string PartnerCode { get; set; }
        public string PaynumId { get; set; }
        
        public string SecNum { get; set; }
    }
}
