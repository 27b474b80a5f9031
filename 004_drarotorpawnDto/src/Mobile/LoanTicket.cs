using System.Collections.Generic;
using drarotor.pawn.Dto.Loans;

namespace drarotor.pawn.Dto.Mobile
{
	/// <summary>
	///     Залоговый билет
	/// </summary>
	public class LoanTicketItemDto
	{
		/// <summary>
		///     Номер позиции залогового билета
		/// </summary>
		public string TicketSecNumb { get; set; }

		/// <summary>
		///     ПЗ SAP или ПЗ первой позиции для услуг
		/// </summary>
		public string Ranl { get; set; }

		/// <summary>
		///     Точка
		/// </summary>
		public string Rldepo { get; set; }

		/// <summary>
		///     Группа товаров для оценки кредитного рейтинга
		/// </summary>
		public string Sgsart { get; set; }

		/// <summary>
		///     Категория конкретного товара
		/// </summary>
		public string Kateg { get; set; }

		/// <summary>
		///     Проба изделия
		/// </summary>
		public int? ProbF { get; set; }

		/// <summary>
		///     Общий вес по тексту (включая доп. элементы)
		/// </summary>
		public decimal Mass { get; set; }

		/// <summary>
		///     Вес пробирной части
		/// </summary>
		public decimal MassP { get; set; }

		/// <summary>
		///     Детальная информация по составу и весам
		/// </summary>
		public string TextDetail { get; set; }

		/// <summary>
		///     Бренд
		/// </summary>
		public string Brend { get; set; }

		/// <summary>
		///     Imei для услуги iPhoneUnlock для проверки 
		/// </summary>
		public string Imei { get; set; }

		/// <summary>
		///     Цена оценки по позиции
		///     = МаксСумма
		///     + Скидка на отправку лома на аффинаж
		///     + Скидка с учетом срока хранения
		///     + Скидка Возрастные украшения со вставками с массовой долей драгметаллов
		/// </summary>
		public decimal CostV { get; set; }

		/// <summary>
		///     Цена продажи по позиции
		///     = (МаксСумма + Наценка)
		///     * % Наценки
		///     * Процент скидки на платежные инструменты
		///     * Процент скидки для постоянных/премиальных клиентов
		///     * Процент скидки в зависимости от возраста с учетом всех скидок для выкупа/ продажи
		///     + Скидка на отправку лома на аффинаж
		///     + Скидка с учетом срока хранения
		///     + Скидка Возрастные украшения со вставками с массовой долей драгметаллов
		/// </summary>
		public decimal CostA { get; set; }

		/// <summary>
		///     Признак наличия возможности получить займ (услуги нет в матрице для определенного партнера)
		/// </summary>
		public string OnlinePayValid { get; set; }

		/// <summary>
		///     Значение наценки для товара
		/// </summary>
		public decimal Profit { get; set; }

		/// <summary>
		///     Текст позиции
		/// </summary>
		public string Text { get; set; }

		/// <summary>
		///     Признак технического изделия
		/// </summary>
		public bool IsTech { get; set; }

		/// <summary>
		///     Материал SAP
		/// </summary>
		public string Ces { get; set; }

		/// <summary>
		///     ПЗ из первой позиции для модификатора эконом займа
		/// </summary>
		public string FirstRanl { get; set; }

		/// <summary>
		///     Тип товара/услуги
		/// </summary>
		public string TextForClientType { get; set; }

		/// <summary>
		///     Текст для клиента - отображается под типом товара
		/// </summary>
		public string TextForClient { get; set; }
	}

	/// <summary>
	/// Loanreq is described as the sum of all positions, but it is a stored value and is not
	/// computed from Items here. Whoever fills the ticket must keep the two consistent. Items is
	/// not initialised, so a ticket with no positions may carry null rather than an empty sequence.
	/// ZbStoredate and ZbStEndDate are carried as strings, so no date format is enforced by this
	/// type and readers must parse them themselves. Each item carries both CostV and CostA, so a
	/// total can be taken over either field. Code that sums positions must pick the one Loanreq is
	/// meant to match.
	/// </summary>
	public class LoanTicketDto
	{
		/// <summary>
		///     Позиции
		/// </summary>
		public IEnumerable<LoanTicketItemDto> Items { get; set; }

		/// <summary>
		///     Номер ЗБ с согласия клиента
		/// </summary>
		public string SecNumb { get; set; }

		/// <summary>
		///     Точка ЗБ
		/// </summary>
		public string ZbXldepo { get; set; }

		/// <summary>
		///     Гуид ЗБ
		/// </summary>
		public string Identity { get; set; }

		/// <summary>
		///     Дата предоставления ЗБ
		/// </summary>
		public string ZbStoredate { get; set; }

		/// <summary>
		///     Дата возврата ЗБ
		/// </summary>
		public string ZbStEndDate { get; set; }

		/// <summary>
		///     Сумма займа - сумма всех позиций
		/// </summary>
		public decimal Loanreq { get; set; }
	}
}
