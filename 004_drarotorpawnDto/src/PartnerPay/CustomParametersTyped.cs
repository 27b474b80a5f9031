/*
 * Turns the all-string custom payment parameters into typed values in a single constructor pass,
 * and keeps the source object alongside the typed copy.
 */
namespace drarotor.pawn.Dto.PartnerPay;

//кастомные параметры для ппм
public class CustomParametersTyped
{
    public CustomParametersTyped(CustomParametersDto customParams)
    {
        Partner = customParams.Partner;
        // int.Parse throws on a null, empty or non-numeric ShopId or ShopScid, so construction
        // fails on such input.
        ShopId = int.Parse(customParams.ShopId);
        ShopScid = int.Parse(customParams.ShopScid);
        TicketCode = customParams.TicketCode;
        MessageCode = customParams.MessageCode;
        // An unparseable PaymentTargetType throws NotSupportedException. Enum.TryParse also
        // accepts numeric strings such as "1", even when no member has that value.
        if(!System.Enum.TryParse(customParams.PaymentTargetType, out PaymentTargetType paymentTargetType))
            throw new System.NotSupportedException();
        PaymentTargetType = paymentTargetType;
        // An unknown or missing platform does not fail; it falls back to PlatformType.Unknown.
        PlatformType = System.Enum.TryParse(customParams.PlatformType, out PlatformType platformType)
            ? platformType
            : PlatformType.Unknown;

        // Keeps the raw DTO so that the string values can still be read later.
        CustomParametersSource = customParams;
    }
    
    public string Partner { get; set; }
    public int ShopId { get; set; }
    public int ShopScid { get; set; }
    public string TicketCode { get; set; }
    public string MessageCode { get; set; }
    public PlatformType PlatformType { get; set; }
    public PaymentTargetType PaymentTargetType { get; set; }
    public CustomParametersDto CustomParametersSource { get; set; }
}
