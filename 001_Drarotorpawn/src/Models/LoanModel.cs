namespace drarotor.pawn.Models
{
    using System;
    using System.Collections.Generic;

    using drarotor.pawn.Dto;
    using drarotor.pawn.Dto.Loans;
    using drarotor.pawn.ViewModels.Loans;

    /// <summary>
    /// Класс заявки на выдачу
    /// </summary>
    public class LoanModel
    {
        /// <summary> Сумма </summary>
        public int LoanSum { get; set; }

        /// <summary> Процентная ставка </summary>
        public decimal LoanRate { get; set; }

        /// <summary> Срок </summary>
        public decimal? Longterm { get; set; }

        /// <summary> Срок, конец </summary>
        public decimal? LongtermEnd { get; set; }

        public decimal PrivLoanRate { get; set; }

        public decimal SumPerDate { get; set; }

        /// <summary> Промокод </summary>
        public string Promocode { get; set; }

        /// <summary> Промокод </summary>
        public string Promo { get; set; }

        /// <summary> Дата погашения </summary>
        public DateTime? RepaymDate { get; set; }

        /// <summary> Дата погашения, конец </summary>
        public DateTime? EndRepaymDate { get; set; }

        /// <summary> Карта оплаты клиента </summary>
        public PartnerCardDto PayCard { get; set; }

        /// <summary> Банк СБП для выплаты клиенту </summary>
        public Dto.PartnerPay.SbpBank PaySbpBank { get; set; }

        /// <summary> Изделия с их характеристиками для заявки </summary>
        public List<LoanTicketView> Items { get; set; }

        /// <summary> Номер залогового билета </summary>
        public string SecNum { get; set; }

        /// <summary> Условия по залоговому билету </summary>
        public string ConditionsUrl { get; set; }

        /// <summary> Минимальная сумма выдачи </summary>
        public decimal EMinLoan { get; set; }

        public PromoStateEnum PromoState { get; set; }

        /// <summary>
        /// Keys use the default case-sensitive comparer, so keys that differ only in case are
        /// separate entries.
        /// </summary>
        public Dictionary<string, decimal> PromoPrices { get; set; }

        /// <summary> Код компании </summary>
        public string Bukrs { get; set; }

        /// <summary>
        /// Items and PromoPrices are created here, so they are never null on a fresh model. Every
        /// other reference property starts null and nullable values start unset.
        /// </summary>
        public LoanModel()
        {
            this.Items = new List<LoanTicketView>();
            this.PromoPrices = new Dictionary<string, decimal>();
        }
    }
}
