using drarotor.pawn.Dto.Sap;

namespace drarotor.pawn.Dto.MobileId
{
    /// <summary>
    ///     Ответ метода проверки кода подтверждения
    /// </summary>
    public class MobileIdCheckAuthorizeResponse : BaseResult
    {
        /// <summary>
        ///     Код пользователя
        /// </summary>
        public string? PartnerCode { get; set; }

        /// <summary>
        ///     Телефонный номер
        /// </summary>
        public string? Phone { get; set; }

        /// <summary>
        ///     Имя
        /// </summary>
        public string? FirstName { get; set; }

        /// <summary>
        ///     Отчество
        /// </summary>
        public string? MiddleName { get; set; }

        /// <summary>
        ///     Фамилия
        /// </summary>
        public string? LastName { get; set; }

        /// <summary>
        ///     Признак служебного клиента
        /// </summary>
        public bool IsPens { get; set; }

        /// <summary>
        ///     тип события идентификации - ошибка при чтении  данных с документа, определение одного или
        ///     нескольких полей
        /// услуги 'идентификация и верификация' - по умолчанию 'false'
        /// </summary>
        public bool IsDocError { get; set; }
    }
}
