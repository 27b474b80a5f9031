/*
 * Request for item photos by SecNum and Ranl, with an InBase64 flag.
 */
namespace drarotor.pawn.Dto.Tickets
{
    public class ZbPhotoRequestDto
    {
        public string SecNum { get; set; }
        public string Ranl { get; set; }
        public bool InBase64 { get; set; }
    }
}
