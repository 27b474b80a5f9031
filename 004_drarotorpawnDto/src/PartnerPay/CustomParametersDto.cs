namespace drarotor.pawn.Dto.PartnerPay
{
    /// <summary>
    /// Raw string parameters; ShopId, ShopScid and both type fields are parsed by
    /// CustomParametersTyped.
    /// </summary>
    public class CustomParametersDto
    {
        public string Partner { get; set; }//Код клиента
        public string ShopId { get; set; }
        public string ShopScid { get; set; }
        public string TicketCode { get; set; }//Код ПЗ или ДС
        public string MessageCode { get; set; }//код ответа Ozon по операции
        public string PlatformType { get; set; }
        public string PaymentTargetType { get; set; }
    }
}
