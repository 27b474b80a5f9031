/*
 * Request body for creating a Wirebank payment: the order, the settings, and custom parameters
 * sent as custom_parameters.
 */
using System.Text.Json.Serialization;
using drarotor.pawn.Dto.PartnerPay;

namespace drarotor.pawn.Dto.ApiModels.WireBank;

public class PaymentCreateQuery
{
    public OrderDto Order { get; set; }
    public SettingsDto Settings { get; set; }

    [JsonPropertyName("custom_parameters")]
    public CustomParametersDto CustomParameters { get; set; }
}
