using System;
using System.Text.Json.Serialization;
using drarotor.pawn.Dto.PartnerPay;

namespace drarotor.pawn.Dto.ApiModels.WireBank;

/// <summary>
/// Every field is pinned to a lowercase or snake_case name. Id is long, wider than the int Ids in
/// the other WireBank responses.
/// </summary>
public class WirebankPartnerPayoutResponse
{
    /// <summary>
    /// id списания
    /// </summary>
    [JsonPropertyName("id")]
    public long Id { get; set; }

    /// <summary>
    /// уникальный id запроса
    /// </summary>
    [JsonPropertyName("transaction_id")]
    public string TransactionId { get; set; }

    /// <summary>
    /// статус запроса 
    /// </summary>
    [JsonPropertyName("status")]
    public string Status { get; set; }

    /// <summary>
    /// дата создания операции
    /// </summary>
    [JsonPropertyName("create_date")]
    public DateTime CreateDate { get; set; }

    /// <summary>
    /// реквизиты получателя
    /// </summary>
    [JsonPropertyName("payout_method")]
    public PayMethodDto PayoutMethod { get; set; }
    
    /// <summary>
    /// кошелек, с которого списаны деньги
    /// </summary>
    [JsonPropertyName("wallet")]
    public Wallet Wallet { get; set; }
    
    /// <summary>
    /// Fee has no summary; it binds from "fee".
    /// </summary>
    [JsonPropertyName("fee")]
    public Fee Fee { get; set; }

    /// <summary>
    /// сумма зачисления
    /// </summary>
    [JsonPropertyName("transfer")]
    public Transfer Transfer { get; set; }

    /// <summary>
    /// кастомные параметры - набор полей которые нужно будет вернуть в ответе
    /// </summary>
    [JsonPropertyName("custom_parameters")]
    public CustomParametersDto CustomParameters { get; set; }
}

/// <summary>
/// Decimal amount with a currency, unlike PayoutOrder, which carries its amount as a string.
/// </summary>
public class Transfer
{
    /// <summary>
    /// сумма
    /// </summary>
    [JsonPropertyName("amount")]
    public decimal Amount { get; set; }

    /// <summary>
    /// валюта
    /// </summary>
    [JsonPropertyName("currency")]
    public string Currency { get; set; }
}

/// <summary>
/// Same fields as WalletDto, with each name pinned to lowercase.
/// </summary>
public class Wallet
{
    [JsonPropertyName("id")]
    public int Id { get; set; }

    [JsonPropertyName("amount")]
    public decimal Amount { get; set; }

    [JsonPropertyName("currency")]
    public string Currency { get; set; }
}
