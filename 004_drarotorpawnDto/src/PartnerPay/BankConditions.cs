namespace drarotor.pawn.Dto.PartnerPay
{
    /// <summary>
    /// Тектс условий банка по кредиту
    /// Необходим для возможности добавить доп.информацию на экран СБП
    /// </summary>
    public class BankConditions
    {
        /// <summary>
        /// Заголовок условий (например "Условия банка")
        /// </summary>
        public string Header { get; set; }
        /// <summary>
        /// Текст в отдельных случаях (например если не знаешь выбранный банк )
        /// </summary>
        public string Text { get; set; }
        /// <summary>
        /// адрес ссылки отображаемый после текста (например "Условия банка по кредиту")
        /// </summary>
        public string Url { get; set; }        
    }
}
