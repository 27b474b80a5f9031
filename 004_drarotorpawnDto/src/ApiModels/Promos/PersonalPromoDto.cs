/*
 * Models a set of personal promo offers: a count plus the items. Each item holds dates, amount
 * limits, a rate, repayment terms, work hours and a list of special rate bands.
 * SpecProfitItem.IsHit tells whether a loan amount falls inside a band.
 */
using System;
using System.Collections.Generic;

namespace drarotor.pawn.Dto.ApiModels.Promos
{
    public class PersonalPromoDto
    {
        /// <summary>
        /// Count is set separately from PersonalPromoItems; nothing here derives it from the list.
        /// </summary>
        public int Count { get; set; }
        public IList<PersonalPromoDtoItem> PersonalPromoItems { get; set; }
    }

    public class PersonalPromoDtoItem
    {
        public string PromoSapCode { get; set; }
        public bool IsPromocode { get; set; }
        public string Promocode { get; set; }
        public string Sgsart { get; set; }
        public string Name { get; set; }
        public DateTime BeginActionDate { get; set; }
        public DateTime EndActionDate { get; set; }
        public decimal SummMin { get; set; }//Сумма кредита
        public decimal SummMax { get; set; }//Доступная сумма займа
        public decimal ProfitPercent { get; set; }//Ставка
        public string Longterm { get; set; }//Количество платежей
        public DateTime RepaymDate { get; set; } //Дата первого погашения
        public DateTime EndRepaymDate { get; set; } //Дата окончания кредита
        public string LongtermEnd { get; set; }//Длительность последнего платежа
        public bool Loyality { get; set; }//Для постоянных клиентов		
        public IList<SpecProfitItem> SpecProfitItems { get; set; }
        public TimeSpan? WorkTimeStart { get; set; }
        public TimeSpan? WorkTimeEnd { get; set; }
    }

    public class SpecProfitItem
    {
        public decimal SsudaMin { get; set; }
        public decimal SsudaMax { get; set; }
        public decimal SpecProfitPercent { get; set; }
        /// <summary>
        /// Inclusive range check whose upper bound is the whole part of SsudaMax plus 0.99. With
        /// SsudaMin 1000 and SsudaMax 5000.40, the bound is 5000.99, so 5000.99 hits and 5001 does
        /// not.
        /// </summary>
        public bool IsHit(decimal ssudaAmount) => ssudaAmount >= SsudaMin && ssudaAmount <= Math.Truncate(SsudaMax) + 0.99m;
    }
}
