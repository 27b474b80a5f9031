/*
 * Base request body that identifies a client by partner code and phone.
 */
namespace drarotor.pawn.Dto
{
    public class BaseClientRequest
    {
        public string Partner { get; set; }

        public string Phone { get; set; }
    }
}
