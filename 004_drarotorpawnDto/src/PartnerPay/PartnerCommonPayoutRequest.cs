/*
 * Brings two payout request shapes into one model with mostly read-only properties, so that payout
 * code can handle ticket-bound and direct payouts the same way. Each constructor copies fields
 * from its own source. The direct one also looks up shop id and scid from the organisation code
 * and sets IsDirectPayout.
 */
namespace drarotor.pawn.Dto.PartnerPay;

/// <summary>
/// Вложенная модель для создания нового запроса на выплату.
/// </summary>
public class PartnerCommonPayoutRequest
{
    /// <summary>
    /// Ticket-bound payout: PayoutMethod and PayoutAccount become CardType and CardValue. The
    /// client name fields stay null.
    /// </summary>
    public PartnerCommonPayoutRequest(PayoutCreateRequest payoutCreate)
    {
        Partner = payoutCreate.Partner;
        TicketCode = payoutCreate.TicketCode;
        ShopId = payoutCreate.ShopId;
        ShopScid = payoutCreate.ShopScid;
        CardType = payoutCreate.PayoutMethod;
        CardValue = payoutCreate.PayoutAccount;
        Sum = payoutCreate.Sum;
        Currency = payoutCreate.Currency;
        IsDirectPayout = false;
        // Both constructors set PlatformType to Unknown.
        PlatformType = PlatformType.Unknown;
    }
    
    public PartnerCommonPayoutRequest(PartnerDirectPayoutRequest request)
    {
        // Shop id and scid come from ConstantsDto.Scids, keyed by the request's Bukrs, not from
        // the request itself.
        var shopSettings = ConstantsDto.Scids[request.Bukrs];
        Partner = request.Partner;
        TicketCode = request.TicketId;
        ShopId = shopSettings.shopId;
        ShopScid = shopSettings.scid;
        // The card type is fixed to CardNo and only CardNo is copied. Type, SbpPhone, SbpMemberId,
        // SbpBankBik and PaySystem are not carried over.
        CardType = PaymentCardType.CardNo;
        CardValue = request.CardNo;
        Sum = request.Sum;
        Currency = request.Currency;
        ClientFirstName = request.ClientFirstName;
        ClientLastName = request.ClientLastName;
        ClientMiddleName = request.ClientMiddleName;
        IsDirectPayout = true;
        PlatformType = PlatformType.Unknown;
    }
    
    public string Partner { get; }
    public string TicketCode { get; }
    public int ShopId { get; }
    /// <summary>
    /// ShopScid is the only property that can change after construction.
    /// </summary>
    public int ShopScid { get; set; }
    public PaymentCardType CardType { get; }
    public string CardValue { get; }
    public decimal Sum { get; }
    public string Currency { get; }
    /// <summary>
    /// Имя клиента.
    /// </summary>
    public string ClientFirstName { get; }
    /// <summary>
    /// Отчество клиента.
    /// </summary>
    public string ClientMiddleName { get; }
    /// <summary>
    /// Фамилия клиента.
    /// </summary>
    public string ClientLastName { get; }
    /// <summary>
    /// Обозначает непривязанный к ПЗ вывод.
    /// </summary>
    public bool IsDirectPayout { get; }
    
    public PlatformType PlatformType { get; }
}
