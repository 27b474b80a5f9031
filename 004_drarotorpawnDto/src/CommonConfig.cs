using System;

namespace drarotor.pawn.Dto
{
    /// <summary>
    /// Shared read-only lifetimes: the authorization code lasts 5 minutes (300 s), the comparison
    /// message 30 s in the app and 60 s in the account.
    /// </summary>
    public static class CommonConfig
    {
        /// <summary>
        /// время жизни кода авторизации клиента
        /// </summary>
        public static TimeSpan PartnerAuthorizationCodeLifeTime { get; } = TimeSpan.FromMinutes(5);

		/// <summary>
		/// Время жизни сообщения с кодом для сравнения в клиентском приложении
		/// </summary>
		public static TimeSpan PartnerAuthorizationNotificationLifeTimeClient { get; } = TimeSpan.FromSeconds(30);

		/// <summary>
		/// Время жизни сообщения с кодом для сравнения в личном кабинете
		/// </summary>
		public static TimeSpan PartnerAuthorizationNotificationLifeTime { get; } = TimeSpan.FromMinutes(1);
	}
}
