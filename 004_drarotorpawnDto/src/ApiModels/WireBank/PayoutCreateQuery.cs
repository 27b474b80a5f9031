using System.Text.Json.Serialization;
using drarotor.pawn.Dto.PartnerPay;

namespace drarotor.pawn.Dto.ApiModels.WireBank;

/// <summary>
/// Every field has an explicit snake_case name, so renaming a property does not change the wire
/// format. WalletId is int, and Order uses PayoutOrder with a string Amount.
/// </summary>
public class PayoutCreateQuery
{
    /// <summary>
    /// уникальный id запроса
    /// </summary>
    [JsonPropertyName("transaction_id")]
    public string TransactionId { get; set; }

    /// <summary>
    /// id кошелька, с которого списываем деньги
    /// </summary>
    [JsonPropertyName("wallet_id")]
    public int WalletId { get; set; }

    /// <summary>
    /// реквизиты получателя
    /// </summary>
    [JsonPropertyName("payout_method_data")]
    public PayoutMethodData PayoutMethodData { get; set; }

    /// <summary>
    /// тип списания комиссии субагента
    /// </summary>
    [JsonPropertyName("fee_type")]
    public string FeeType { get; set; }

    /// <summary>
    /// сумма и валюта транзакции
    /// </summary>
    [JsonPropertyName("order")]
    public PayoutOrder Order { get; set; }

    /// <summary>
    /// кастомные параметры - набор полей которые нужно будет вернуть в ответе
    /// </summary>
    [JsonPropertyName("custom_parameters")]
    public CustomParametersDto CustomParameters { get; set; }
}
