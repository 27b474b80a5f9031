namespace drarotor.pawn.Dto.PartnerSign
{
    /// <summary>
    /// Base for the sign requests, so each of them carries the token.
    /// </summary>
    public class BasePartnerSignLoanRequest
    {
        public string Token { get; set; } // AuthHeader - имя свойства выбрано ради авторизации в swagger
    }
}
