using drarotor.pawn.Dto.ApiModels.Promos;

namespace drarotor.pawn.Dto.Loans
{
    /// <summary>
    /// Request for applying a promo. Unlike ApplyPromocodeRequestDto, it also carries IsPens. Its
    /// partner code, rating and promocode are nullable, so any of them may arrive missing.
    /// </summary>
    public class ApplyPromoRequestDto
    {
        /// <summary>
        ///     Код партнера
        /// </summary>
        public string? PartnerCode { get; set; }

        /// <summary>
        ///     Сумма желаемого займа
        /// </summary>
        public decimal LoanSum { get; set; }

        /// <summary>
        ///     Коэффициент кредитования
        /// </summary>
        public decimal LoanRate { get; set; }

        /// <summary>
        ///     Партнерский кредитный рейтинг
        /// </summary>
        public string? PartnerCreditRating { get; set; }

        /// <summary>
        ///     Промокод
        /// </summary>
        public string? Promocode { get; set; }

        /// <summary>
        ///     Отдельная вертикаль технических изделий
        /// </summary>
        public bool IsTech { get; set; }

        /// <summary>
        ///     Отдельная вертикаль под пенсионеров
        /// </summary>
        public bool IsPens { get; set; }

        /// <summary>
        ///     Признак нулевого займа
        /// </summary>
        public PromoStateEnum PromoState { get; set; }
    }

    /// <summary>
    /// Unlike ApplyPromocodeResponseDto, this response does not derive from BaseResult. It returns
    /// the promo as a string instead of a CostA dictionary.
    /// </summary>
    public class ApplyPromoResponseDto
    {
        /// <summary>
        ///     Признак нулевого займа
        /// </summary>
        public PromoStateEnum PromoState { get; set; }

        /// <summary>
        ///     Результирующая сумма займа
        /// </summary>
        public decimal ResultLoan { get; set; }

        /// <summary>
        ///     Стоимость изделия
        /// </summary>
        public string? Promo { get; set; }
    }
}
