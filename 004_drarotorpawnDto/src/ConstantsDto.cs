/*
 * Static lookup tables and Russian user-facing texts, keyed mostly by pawn company code. Scids
 * maps a company code to a (shopId, scid) pair. Wallets maps a company code, then a payment
 * vendor, to a (shopId, shopScid) pair. PawnCompanies gives display names for the same three base
 * codes, and LoanCancelReasons maps cancel reason types to their display text. All of these are
 * static fields, set up once when the type is first used and then shared by every caller.
 */
using System.Collections.Generic;

using drarotor.pawn.Dto.PartnerPay;

namespace drarotor.pawn.Dto
{
	public static class ConstantsDto
	{
		/// <summary>
		/// Index initializers go through the setter, so a repeated key would replace the earlier
		/// pair instead of throwing. Looking up an unlisted code with the indexer throws
		/// KeyNotFoundException, while TryGetValue returns false.
		/// </summary>
		public static readonly IDictionary<string, (int shopId, int scid)> Scids = new Dictionary<string, (int shopId, int scid)>
		{
			["L002"] = (88974, 95377),
			["L003"] = (88962, 95381),
			["L005"] = (88888, 99999),
		};

		/// <summary>
		/// Its codes match the three Scids keys. Each entry is a PawnCompanyModel, whose
		/// JsonProperty attributes fix the lowercase code and name JSON names.
		/// </summary>
		public static List<PawnCompanyModel> PawnCompanies = new List<PawnCompanyModel>()
		{
			new PawnCompanyModel { Code = "L002", Name = "ООО «Пример Один»" },
			new PawnCompanyModel { Code = "L003", Name = "ООО «Пример Два»" },
			new PawnCompanyModel { Code = "L005", Name = "ООО «Пример Три»" },
		};

		/// <summary>
		/// This is a two-level lookup: first the company code, then the vendor. Not every code has
		/// both vendors: L005 and L005New list only Wirebank, so
		/// Wallets["L005"][PaymentVendorType.Alfa] throws KeyNotFoundException. Suffixed keys such
		/// as L003Test and L002New are separate entries with their own pairs and are not derived
		/// from the base codes.
		/// </summary>
		public static readonly IDictionary<string, IDictionary<PaymentVendorType, (int shopId, int shopScid)>> Wallets =
			new Dictionary<string, IDictionary<PaymentVendorType, (int shopId, int shopScid)>>
			{
				["L002"] = new Dictionary<PaymentVendorType, (int shopId, int shopScid)>
				{
					[PaymentVendorType.Alfa] = (5547, 12003),
					[PaymentVendorType.Wirebank] = (3353, 4120),
				},
				["L003"] = new Dictionary<PaymentVendorType, (int shopId, int shopScid)>
				{
					[PaymentVendorType.Alfa] = (5541, 12009),
					[PaymentVendorType.Wirebank] = (3347, 2391),
				},
				["L005"] = new Dictionary<PaymentVendorType, (int shopId, int shopScid)>
				{
					[PaymentVendorType.Wirebank] = (7179, 15237)
				},

				["L003Test"] = new Dictionary<PaymentVendorType, (int shopId, int shopScid)>
				{
					[PaymentVendorType.Alfa] = (3335, 12261),
					[PaymentVendorType.Wirebank] = (3335, 2391)
				},
				["L003TestNew"] = new Dictionary<PaymentVendorType, (int shopId, int shopScid)>
				{
					[PaymentVendorType.Alfa] = (3335, 12261),
					[PaymentVendorType.Wirebank] = (3335, 2391)
				},
				["L003New"] = new Dictionary<PaymentVendorType, (int shopId, int shopScid)>
				{
					[PaymentVendorType.Alfa] = (5541, 12009),
					[PaymentVendorType.Wirebank] = (5727, 13281)
				},
				["L002New"] = new Dictionary<PaymentVendorType, (int shopId, int shopScid)>
				{
					[PaymentVendorType.Alfa] = (5547, 12003),
					[PaymentVendorType.Wirebank] = (5721, 13287)
				},
				["L005New"] = new Dictionary<PaymentVendorType, (int shopId, int shopScid)>
				{
					[PaymentVendorType.Wirebank] = (7179, 15237)
				}
			};

		/// <summary>
		/// Holds exactly the shopScid values found under Alfa in Wallets (12003, 12009, 12261) and
		/// none of the Wirebank ones. A change to an Alfa wallet entry therefore needs a matching
		/// change here.
		/// </summary>
		public static HashSet<int> AlfaWallets = new HashSet<int> { 12009, 12003, 12261 };

		public static string CancelReasonNotSet = "Выберите причину отмены заявки";

		#region Сообщения

		public static string SignLoanError = "Ошибка при подписании заявки.";

		public static string LoanTakeError = "Займ онлайн недоступен";

		public static string LoanTakeErrorNoPhone = "Для того, чтобы получить займ онлайн необходимо наличие номера телефона. При следующем посещении ломбарда просим указать ваш номер телефона и эта операция станет доступна.";

		/// <summary>
		/// The embedded \r\n sequences split this text into separate lines when it is shown as
		/// plain text.
		/// </summary>
		public static string LoanTakeErrorNoPaidTickets = "Уважаемый клиент! Займ онлайн можно получить только при наличии оплаченных залоговых билетов, которые находятся на хранении в ломбарде. \r\nОплачивайте займы в мобильном приложении или личном кабинете и получайте новые под залог тех же изделий не выходя из дома! Деньги поступят на карту моментально!\r\n";

		public static string LoanTakeDocError = "Выдача займа по просроченному паспорту невозможна. Обратитесь в ломбард лично для обновления паспортных данных";

		public static string LoadTakeErrorNoValidCard = "Займ онлайн недоступен. Не найдены карты, на которые может быть осуществлена выплата";

		public static string LoadTakeErrorNoSignatureApproved = "К сожалению, вы еще не подписали Соглашение об электронном взаимодействии, поэтому сейчас мы не можем оформить вам электронный залоговый билет.\r\nПосетите ломбард всего один раз, подпишите Соглашение и наслаждайтесь нашим новым удобным сервисом по получению мгновенных займов онлайн!";

		public static string AddCardError = "Ошибка при добавлении карты.";


		#endregion  Сообщения

		public static string NotificationUrl = "URL";
		public static string NotificationCaption = "CAPTION";
		public static string NotificationMessage = "MESSAGE";

		/// <summary>
		/// Covers six listed reason types. Indexer lookup of a type missing from this table throws,
		/// so any further LoanCancelReasonType member needs an entry here too.
		/// </summary>
		public static readonly IDictionary<Loans.LoanCancelReasonType, string> LoanCancelReasons = new Dictionary<Loans.LoanCancelReasonType, string>()
		{
			[Loans.LoanCancelReasonType.TestReason] = "Просто тестировал сервис",
			[Loans.LoanCancelReasonType.ChangeSum] = "Хочу получить другую сумму",
			[Loans.LoanCancelReasonType.ItemsMistake] = "Ошибся с выбором предметов залога",
			[Loans.LoanCancelReasonType.BadProfit] = "Не устроила процентная ставка",
			[Loans.LoanCancelReasonType.ChangeCard] = @"Хочу получить деньги на другую карту",
			[Loans.LoanCancelReasonType.Other] = "Другое"
		};
	}
}
