using System.Collections.Generic;
using System.Text.Json.Serialization;
using drarotor.pawn.Dto.BonusGiftProcess;

namespace drarotor.pawn.Dto.Partner;

/// <summary>
/// Inherits the bonus gift process settings, so its JSON carries those fields next to the cover
/// amounts. Wire names, including creditRaiting, are fixed by JsonPropertyName.
/// </summary>
public class ClientCoverDto: BonusGiftProcessSettingsDto
{
    /// <summary>
    /// Доступный лимит на пониженную ставку
    /// </summary>
    [JsonPropertyName("cover")]
    public decimal Cover { get; set; }
    /// <summary>
    /// Кредитный рейтинг
    /// </summary>
    [JsonPropertyName("creditRaiting")]
    public string CreditRaiting { get; set; }
    /// <summary>
    /// Общее покрытие
    /// </summary>
    [JsonPropertyName("coverAll")]
    public decimal CoverAll { get; set; }
    /// <summary>
    /// Дополнительное покрытие
    /// </summary>
    [JsonPropertyName("coverExtra")]
    public decimal CoverExtra { get; set; }
    /// <summary>
    /// Информация о доступных бонусах
    /// </summary>
    [JsonPropertyName("bonusInfos")]
    public List<BonusInfoDto> BonusInfos { get; set; }
}
