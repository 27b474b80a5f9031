/*
 * Company contact phone and email, with legal and general info held as HTML strings.
 */
namespace drarotor.pawn.Dto
{
    public class Company
    {
        public string Phone { get; set; }

        public string Email { get; set; }

        public string LegalInfoHtml { get; set; }

        public string InfoHtml { get; set; }
    }
}
