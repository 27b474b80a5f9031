using drarotor.pawn.Dto.Sap;

namespace drarotor.pawn.Dto.MobileId
{
    /// <summary>
    ///     Ответ на создание кода подтверждения операции
    /// </summary>
    public class SendAuthMessageResponse : BaseResult
    {
        /// <summary>
        ///     Признак того что требуется подтверждение в логине
        /// </summary>
        public bool IsValidateByLoginRequired { get; set; }

        /// <summary>
        ///     Признак того что телефон не найден в справочнике телефонов
        /// </summary>
        public bool IsPhoneNotFound { get; set; }

        /// <summary>
        ///     Через сколько секунд код можно будет повторно отправить
        ///     Если запрошенный код подтверждения был по ошибке аннулирован можно отправить его сразу - значение будет 0
        /// </summary>
        public int ResendCodeAfter { get; set; }

        /// <summary>
        ///     Признак того что займ закрыт
        /// </summary>
        public bool LoanClose { get; set; }

		/// <summary>
		///     Нужно использование капчи
		/// </summary>
		public bool NeedUseCaptcha { get; set; }
    }
}
