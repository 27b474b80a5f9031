#nullable enable
using System.Collections.Generic;
using drarotor.pawn.Dto.Loans;

namespace drarotor.pawn.Dto.Mobile
{
    /// <summary>
    /// Позиция ПЗ
    /// </summary>
    public class MobileLoanItem
    {
        /// <summary>
        /// Код ПЗ
        /// </summary>
        public string SecurityId { get; set; } = null!;
    }

    /// <summary>
    /// Запрос на создание заявки
    /// </summary>
    public class MobileCreateLoanRequestDto : BaseDataRequest
    {
        /// <summary>
        /// Партнер
        /// </summary>
        public string Partner { get; set; }

        /// <summary>
        /// Партнерский кредитный рейтинг
        /// </summary>
        public string? PartnerCreditRating { get; set; }

        /// <summary>
        /// Новый займ
        /// </summary>
        public decimal NewLoanreq { get; set; }

        /// <summary>
        /// Наценка
        /// </summary>
        public decimal Profit { get; set; }

        /// <summary>
        /// Код промоакции - нужен,фактически, только для подсчета матрицы партнера
        /// </summary>
        public string? Promo { get; set; }

        /// <summary>
        /// Промо код
        /// </summary>
        public string? Promokod { get; set; }

        /// <summary>
        /// Использовать бонусы
        /// </summary>
        public bool UseBonuses { get; set; }

        /// <summary>
        /// Минимальный базовый займ для экономного варианта по всем ПЗ
        /// </summary>
        public decimal EMinloan { get; set; }

        /// <summary>
        /// Code of society
        /// </summary>
        public string? Bukrs { get; set; }

        /// <summary>
        /// Список выбранных позиций
        /// </summary>
        public List<MobileLoanItem> Items { get; set; } = null!;

        /// <summary>
        /// Выбранный способ выплаты
        /// </summary>
        public PartnerCardDto? PartnerCard { get; set; }
    }
}
