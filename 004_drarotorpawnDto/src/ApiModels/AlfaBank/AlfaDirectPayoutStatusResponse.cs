using System.Text.Json.Serialization;

namespace drarotor.pawn.Dto.ApiModels.AlfaBank
{
    /// <summary>
    /// Status and both amounts are plain strings and are not parsed here. Compare Status as text
    /// and parse the amounts explicitly before doing arithmetic.
    /// </summary>
    public class AlfaDirectPayoutStatusResponse : AlfaErrorBaseResponse
    {
        /// <summary>
        /// В обработке — Payout еще не дошел до банка.
        /// В процессе — Payout обрабатывается банком.
        /// Выполнен — Payout выполнен успешно.
        /// Отменен — Payout отменен мерчантом.
        /// Ошибка обработки — в процессе исполнения возникла ошибка (например, по карте превышены лимиты).
        /// Неизвестен — данные о заявке отсутствуют в системе.
        /// </summary>
        [JsonPropertyName("status")]
        public string Status { get; set; }

        //Текущая сумма операции. Если была совершена частичная отмена операции, то сумма будет равна той сумме, на которую изменилась сумма Payout
        [JsonPropertyName("amount")]
        public string Amount { get; set; }

        /// <summary>
        /// Kept as a string like Amount; nothing here validates either value.
        /// </summary>
        [JsonPropertyName("initial-amount")]
        public string InitialAmount { get; set; }
    }
}
