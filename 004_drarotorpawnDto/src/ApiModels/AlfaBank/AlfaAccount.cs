/*
 * Holds one account's settings: name, login, control key, private key file name, base URL and its
 * endpoint numbers.
 */
namespace drarotor.pawn.Dto.ApiModels.AlfaBank
{
    public class AlfaAccount
    {
        public string Name { get; set; }

        public string Login { get; set; }

        public string ControlKey { get; set; }

        public string PrivateKeyFileName { get; set; }

        public string Url { get; set; }

        public AlfaAccountEndpoints Endpoints { get; set; }
    }
}
