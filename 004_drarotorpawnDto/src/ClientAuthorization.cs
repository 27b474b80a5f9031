using System;

namespace drarotor.pawn.Dto
{
    /// <summary>
    /// Данные о коде авторизации клиента
    /// </summary>
    public class ClientAuthorizationCodeInfo : BaseSapResponse
    {
        /// <summary>
        /// Нужно ли отправить пуш нотификацию
        /// </summary>
        public bool NeedSendMessage { get; set; }

        /// <summary>
        /// Нужно ли отправить код авторизации
        /// </summary>
        public bool NeedFillPartnerCode { get; set; }

        /// <summary>
        /// Сколько времени прошло с момента отправки кода
        /// </summary>
        public int SecondsFromCodeSent { get; set; }

        /// <summary>
        /// Количество отправленных кодов
        /// </summary>
        public int AuthorizationAttemptCount { get; set; }

        /// <summary>
        /// Код авторизации
        /// </summary>
        public string TempCode { get; set; }

        /// <summary>
        /// Nullable, so an unset send time stays null rather than a default DateTime.
        /// </summary>
        public DateTime? PayCodeSendTime { get; set; }

        /// <summary>
        /// Off by default; only an explicit true asks for authorization by notification.
        /// </summary>
        public bool NeedAuthByNotification { get; set; } = false;
    }

    public class ClientAuthorizationNotificationInfo
    {
    }
}
