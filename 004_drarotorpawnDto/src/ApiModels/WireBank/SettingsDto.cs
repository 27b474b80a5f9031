/*
 * Settings sent when creating a Wirebank payment: project and wallet ids, payment method, the
 * success, fail and back URLs, the payer percent with its type, and whether form methods are
 * hidden. Every property has an explicit snake_case JSON name.
 */
using System.Text.Json.Serialization;

namespace drarotor.pawn.Dto.ApiModels.WireBank;

public class SettingsDto
{
    [JsonPropertyName("project_id")]
    public int ProjectId { get; set; }

    [JsonPropertyName("payment_method")]
    public string PaymentMethod { get; set; }

    [JsonPropertyName("success_url")]
    public string SuccessUrl { get; set; }

    [JsonPropertyName("fail_url")]
    public string FailUrl { get; set; }

    [JsonPropertyName("back_url")]
    public string BackUrl { get; set; }

    [JsonPropertyName("wallet_id")]
    public int WalletId { get; set; }

    [JsonPropertyName("payer_percent")]
    public decimal PayerPercent { get; set; }

    [JsonPropertyName("payer_percent_type")]
    public string PayerPercentType { get; set; }

    [JsonPropertyName("hide_form_methods")]
    public bool HideFormMethods { get; set; }
}
