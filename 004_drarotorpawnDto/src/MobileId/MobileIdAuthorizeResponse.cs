namespace drarotor.pawn.Dto.MobileId
{
    /// <summary>
    ///     Ответ запроса аутентификации в SAP
    /// </summary>
    public class MobileIdAuthorizeResponse
    {
        /// <summary>
        /// Guid запроса аутентификации
        /// </summary>
        public string? Guid { get; set; }

        /// <summary>
        /// Признак успешного выполнения запроса на аутентификацию
        /// </summary>
        public bool IsSuccess { get; set; }
    }
}
