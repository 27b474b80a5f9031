using System;
using System.Collections.Generic;

namespace drarotor.pawn.Dto
{
    /// <summary>
    /// Cover figures are decimal so money amounts stay exact. BonusInfos is null unless a list is
    /// assigned.
    /// </summary>
    public class ClientCover
    {
        /// <summary>
        /// Значение покрытия.
        /// </summary>
        public decimal Cover { get; set; }

        /// <summary>
        /// Кредитный рейтинг. 
        /// </summary>
        public string CreditRaiting { get; set; }

        /// <summary>
        /// Покрытие полное.
        /// </summary>
        public decimal CoverAll { get; set; }

        /// <summary>
        /// Дополнительное (личное) покрытие
        /// </summary>
        public decimal CoverExtra { get; set; }

        /// <summary>
        /// Список бонусов
        /// </summary>
        public List<BonusInfo> BonusInfos { get; set; }
    }

    /// <summary>
    /// AmountBalance is stored, not derived. Nothing here keeps it equal to Amount minus
    /// AmountSpend (e.g. 1000 − 300 = 700). A null DateBegin or DateEnd leaves that bound unset.
    /// </summary>
    public class BonusInfo
    {
        /// <summary>
        /// Дата начала действия бонуса
        /// </summary>
        public DateTime? DateBegin { get; set; }

        /// <summary>
        /// Дата окончания действия бонуса
        /// </summary>
        public DateTime? DateEnd { get; set; }

        /// <summary>
        /// Начальная сумма
        /// </summary>
        public decimal Amount { get; set; }

        /// <summary>
        /// Потраченная сумма
        /// </summary>
        public decimal AmountSpend { get; set; }

        /// <summary>
        /// Оставшаяся сумма 
        /// </summary>
        public decimal AmountBalance { get; set; }

        /// <summary>
        /// Идентификатор бонуса
        /// </summary>
        public string BonusId { get; set; }

        /// <summary>
        /// Название бонуса
        /// </summary>
        public string BonusName { get; set; }
    }
}
