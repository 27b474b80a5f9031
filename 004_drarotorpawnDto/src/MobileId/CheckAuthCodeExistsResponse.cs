namespace drarotor.pawn.Dto.MobileId
{
    /// <summary>
    /// Ответ модифицированного метода проверки существования кода подтверждения
    /// </summary>
    public class CheckAuthCodeExistsResponse
    {
        /// <summary>
        /// Через сколько секунд код можно будет повторно отправить
		/// Если запрошенный код подтверждения был по ошибке аннулирован можно отправить его сразу - значение будет 0
        /// </summary>
        public int ResendCodeAfter { get; set; }

        /// <summary>
        /// Тип проваидра авторизации
        /// </summary>
        public CheckAuthorizeType CodeType { get; set; }

		/// <summary>
		/// Non-nullable, so a response always carries an operation type. When unset, it is the
		/// enum's default member.
		/// </summary>
		public PartnerAuthOperationType OperationType { get; set; }
    }
}
