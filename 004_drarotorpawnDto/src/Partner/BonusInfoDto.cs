using System;
using System.Text.Json.Serialization;

namespace drarotor.pawn.Dto.Partner;

/// <summary>
/// One bonus as exchanged in JSON. The wire names are fixed by JsonPropertyName, so renaming a C#
/// property does not change the JSON, and changing an attribute does.
/// </summary>
public class BonusInfoDto
{
    /// <summary>
    /// Начало действия бонуса
    /// </summary>
    [JsonPropertyName("dateBegin")]
    public DateTime? DateBegin { get; set; }
    /// <summary>
    /// Окончание действия бонуса
    /// </summary>
    [JsonPropertyName("dateEnd")]
    public DateTime? DateEnd { get; set; }
    /// <summary>
    /// Сумма бонуса
    /// </summary>
    [JsonPropertyName("amount")]
    public decimal Amount { get; set; }
    /// <summary>
    /// Сумма использования бонуса 
    /// </summary>
    [JsonPropertyName("amountSpend")]
    public decimal AmountSpend { get; set; }
    /// <summary>
    /// Сумма оставшегося бонуса
    /// </summary>
    [JsonPropertyName("amountBalance")]
    public decimal AmountBalance { get; set; }
    /// <summary>
    /// Идентификатор бонуса (номер)
    /// </summary>
    [JsonPropertyName("bonusId")]
    public string BonusId { get; set; }
    /// <summary>
    /// Наименование бонуса
    /// </summary>
    [JsonPropertyName("bonusName")]
    public string BonusName { get; set; }
}
