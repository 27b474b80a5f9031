/*
 * Drives the online loan flow end to end: the phone, booted against the in-process server through
 * AppSession, picks pledged items, applies promocodes, accepts terms, tracks, signs and cancels
 * requests, while the server's own rules are checked by calling ServerState directly. The UI tests
 * find elements by matching the text screen dump with regular expressions, so they rely on its
 * "[#n text]" layout. Time is moved through ServerState.Now and ChangeSettings instead of by
 * waiting, which lets a request jump between its states at once. Each test builds and disposes its
 * own session.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using drarotor.pawn;
using drarotor.pawn.Dto;
using drarotor.pawn.Dto.Loans;
using drarotor.pawn.Dto.Mobile;
using drarotor.pawn.Dto.MobileId;
using drarotor.pawn.Services;
using drarotor.pawn.Views;
using drarotor.pawn.Views.Loans;
using Drarotor.Server;
using Xunit;

namespace Drarotor.Tests
{
	public class LoanTests
	{
		const string Partner = "1000000001";   // ring 12 000 and chain 3 500 on 7701010123, smartphone 9 000 on 7701020456

		// Logged in with the loan timers short (approved at once unless given), on LoanPageTemp.
		static AppSession OnLoanPage(int deliverySeconds = 0)
		{
			// With zero processing time the request is approved as soon as it is made unless a
			// delivery delay is given; a zero push wait makes the app's confirmation fail at once,
			// so signing falls back to SMS.
			var app = new AppSession().Boot();
			app.State.ChangeSettings(new SettingsChange { LoanProcessingSeconds = 0, LoanDeliverySeconds = deliverySeconds, LoanPushWaitSeconds = 0 });
			app.LogInByPhone();
			app.Phone.Do("tap _getLoanButton");
			Assert.IsType<LoanPageTemp>(app.Phone.CurrentPage);
			return app;
		}

		// The ring chosen, "Далее", both consents, "Подтвердить": the request is made and LoanViewPage shows it.
		static string MakeRequest(AppSession app)
		{
			app.TapText("Кольцо");
			app.TapText("Далее");
			// Tapping the first unchecked box checks it, so the next "[ ]" found is the second
			// consent.
			app.TapText("[ ]");
			app.TapText("[ ]");
			var screen = app.TapText("Подтвердить");
			Assert.IsType<LoanViewPage>(app.Phone.CurrentPage);
			return screen;
		}

		// The entry of the sum wanted: the one holding digits that is not disabled.
		static string SumEntry(AppSession app) => Regex.Match(app.Phone.Screen(), @"\[(#\d+)\] «\d*»\r?$", RegexOptions.Multiline).Groups[1].Value;

		// The ids of the elements shown with this text, in screen order.
		static string[] IdsOf(AppSession app, string text) =>
			Regex.Matches(app.Phone.Screen(), @"\[(#\d+) " + Regex.Escape(text)).Select(m => m.Groups[1].Value).ToArray();

		// A request's fields as the phone of the session sends them (the partner's other device, or the server's rules).
		static T From<T>(T request) where T : BaseDataRequest
		{
			request.Token = ClientService.Data.Token.Value;
			request.DeviceId = ClientService.Data.DeviceId;
			return request;
		}

		[Fact]
		public void NewRequest_ItemsSetTheMaximum_SumKeptWithinIt_PhotoRotated_PromocodeRefusedAppliedCancelled_BackCloses()
		{
			using var app = OnLoanPage();
			var screen = app.Phone.Screen();
			Assert.Contains("Залоговый билет № 7701010123", screen);
			Assert.Contains("Залоговый билет № 7701020456", screen);
			Assert.Matches(@"Кольцо .*12 000\.00 ₽", screen);

			app.TapText("Кольцо");
			// Ring 12 000 plus chain 3 500 give the disabled maximum of 15500; typed 25000 is cut
			// back to it, and 500 is refused on Далее as below the 1 000 minimum.
			Assert.Contains("«15500» (disabled)", app.TapText("Цепь"));
			app.Phone.Do($"type {SumEntry(app)} 25000");
			// The maximum appears on two lines; the one without "(disabled)" is the sum entry, now
			// holding the capped value.
			Assert.Matches(@"\[#\d+\] «15500»\r?$", app.Phone.Screen().Split('\n').First(l => l.Contains("«15500»") && !l.Contains("disabled")));
			app.Phone.Do($"type {SumEntry(app)} 500");
			Assert.Contains("Сумма займа не может быть меньше 1 000 ₽", app.TapText("Далее"));
			app.TapText("Закрыть");

			// The item placeholders are collected before any popup opens, since the popup shows
			// placeholders of its own.
			var cameras = IdsOf(app, "(Image: PNG 1×1)");
			Assert.Contains("Image: PNG 3×4", app.Phone.Do("tap " + cameras[1]));   // the chain's photo
			Assert.Contains("Image: PNG 3×4, rotated 90°", app.Phone.Do("tap " + IdsOf(app, "(Image: PNG 1×1)").Last()));   // the popup's rotate-right, the last placeholder
			app.TapText("Закрыть");
			Assert.Contains("Image: PNG 4×2", app.Phone.Do("tap " + cameras[2]));   // the smartphone's, of the other ticket
			Assert.DoesNotContain("ImagePopup", app.TapText("Закрыть"));

			app.Phone.Do($"type {SumEntry(app)} 15000");
			// After a refusal the entry shows the typed code, so it is found again as «WRONG1»;
			// lower-case online15 is accepted and locks the entry until Сбросить.
			app.Phone.Do($"type {app.IdOf("(Есть промокод?)")} WRONG1");
			Assert.Contains("Промокод «WRONG1» не найден или больше не действует", app.TapText("Применить"));
			app.TapText("Закрыть");
			app.Phone.Do($"type {app.IdOf("«WRONG1»")} online15");
			Assert.Contains("«online15» (disabled)", app.TapText("Применить"));
			screen = app.TapText("Сбросить");
			Assert.Contains("(Есть промокод?)", screen);
			Assert.Contains("Применить", screen);

			// Leaving before confirming must create nothing on the server.
			app.TapText("Назад");
			Assert.IsType<MainPage>(app.Phone.CurrentPage);
			Assert.Empty(app.State.Loans);
		}

		[Fact]
		public void Terms_ShowTheConditionsWithThePromocode_DownloadThem_BothConsentsMakeTheRequest_AnOpenOneIsRefused()
		{
			using var app = OnLoanPage();
			app.TapText("Кольцо");
			app.Phone.Do($"type {app.IdOf("(Есть промокод?)")} ONLINE15");
			app.TapText("Применить");
			var screen = app.TapText("Далее");
			Assert.IsType<LoanConfirmPage>(app.Phone.CurrentPage);
			// 12 000 at 0.150 % gives 18.00 ₽.
			foreach (var shown in new[] { "12 000.00 ₽", "0.150 %", "18.00 ₽", "Применен промокод!" })
				Assert.Contains(shown, screen);

			app.TapText("Скачать");
			// The PDF lands in the files folder under the session directory and raises a download
			// notification.
			Assert.Equal("1: Загрузка завершена — Программа лояльности.pdf", app.Phone.Do("notifications"));
			Assert.StartsWith("%PDF-", File.ReadAllText(Path.Combine(app.Dir, "files", "Программа лояльности.pdf")));

			// Confirming stays disabled until both consents are checked.
			Assert.Contains("Подтвердить] (disabled)", app.TapText("[ ]"));
			Assert.DoesNotContain("(disabled)", app.TapText("[ ]"));

			// A request for the chain made outside the app takes number 1 and blocks the app's
			// confirm until it is deleted.
			var other = app.State.CreateLoan(From(new MobileCreateLoanRequestDto
			{
				Partner = Partner, NewLoanreq = 3500, Items = new List<MobileLoanItem> { new MobileLoanItem { SecurityId = "0000012302" } },
			}));
			Assert.True(other.IsSuccess);
			Assert.Contains("У вас уже есть заявка на займ № 1: подпишите или удалите её", app.TapText("Подтвердить"));
			app.TapText("Закрыть");

			app.State.DeleteLoan(From(new MobileDeleteLoanRequestDto { Partner = Partner, RequestNumber = 1 }));
			app.TapText("Подтвердить");
			Assert.IsType<LoanViewPage>(app.Phone.CurrentPage);
			var loan = app.State.Loans.Last();
			// The app's request gets number 2, not the freed 1, and keeps the ring, the full 12
			// 000, the promocode and its 0.15 rate.
			Assert.Equal((2, 12000m, 0.15m, "ONLINE15", "0000012301"), (loan.Number, loan.Sum, loan.Rate, loan.Promocode, loan.Ranls.Single()));
		}

		[Fact]
		public void TrackAndSign_ApprovedRequestShownOnReturn_CardChosen_PushUnconfirmedThenSmsCode_SignedIsATicket()
		{
			// A 60 second delivery keeps the request under review; setting it to 0 and reopening
			// the loan page shows it approved.
			using var app = OnLoanPage(deliverySeconds: 60);
			Assert.Contains("Заявка на рассмотрении", MakeRequest(app));
			Assert.Equal(LoanRequestState.Processing, app.State.Loans.Single().State);

			app.TapText("╳");
			Assert.IsType<MainPage>(app.Phone.CurrentPage);
			app.State.ChangeSettings(new SettingsChange { LoanDeliverySeconds = 0 });
			var screen = app.Phone.Do("tap _getLoanButton");
			Assert.Contains("Заявка одобрена. Подпишите её до", screen);
			// The first card starts checked; tapping the second moves the check to it, and that
			// card is the one the signed request records.
			Assert.Matches(@"4276 38\*\* \*\*\*\* 1234 .*ПАО Сбербанк\]\s+\[#\d+\] \[x\]", screen);
			Assert.Matches(@"2200 70\*\* \*\*\*\* 5678 .*АО Т-Банк\]\s+\[#\d+\] \[x\]", app.TapText("2200 70** **** 5678"));

			// The app confirmation fails, and the SMS route starts a 60 second resend countdown.
			Assert.Contains("Подтверждение в приложении не получено", app.TapText("ПОДПИСАТЬ"));
			Assert.Contains("Отправить код повторно через 60 сек.", app.TapText("Отправить код по СМС"));
			var code = app.State.LastSms(AppSession.Phone1);
			Assert.Matches(@"^\d{5}$", code);
			// Typing 22222 when the code is 11111, and 11111 otherwise, guarantees a wrong code.
			app.Phone.Do($"type {app.IdOf("(Код подтверждения)")} {(code == "11111" ? "22222" : "11111")}");
			Assert.Contains("Неверный код подтверждения", app.Phone.Do("tap _nextButton"));
			app.TapText("Закрыть");
			// The code entry is found by the five wrong digits it still shows.
			app.Phone.Do($"type {Regex.Match(app.Phone.Screen(), @"\[(#\d+)\] «\d{5}»").Groups[1].Value} {code}");
			Assert.Contains("Залоговый билет № 7701019001 успешно подписан", app.Phone.Do("tap _nextButton"));
			var loan = app.State.Loans.Single();
			Assert.Equal((LoanRequestState.Signed, "2200 70** **** 5678"), (loan.State, loan.Card));

			app.TapText("Скачать залоговый билет");
			Assert.Contains("7701019001", File.ReadAllText(Path.Combine(app.Dir, "files", "Залоговый билет.pdf")));
			app.TapText("На главную");
			Assert.IsType<MainPage>(app.Phone.CurrentPage);
			// The ticket list shows the new ticket with today's local date.
			Assert.Contains("7701019001 от " + DateTime.Now.ToString("dd.MM.yyyy"), app.Phone.Do("tap _ticketButton"));
		}

		[Fact]
		public void Cancel_OtherNeedsItsText_ReasonKept_ThenANewRequestCanBeMade()
		{
			using var app = OnLoanPage();
			MakeRequest(app);
			// Другое without text is refused; the poll is opened again and the reason typed into
			// its empty entry, shown as ().
			var screen = app.TapText("Удалить заявку");
			Assert.IsType<PollView>(app.Phone.CurrentPage);
			foreach (var reason in new[] { "Просто тестировал сервис", "Хочу получить деньги на другую карту", "Другое" })
				Assert.Contains(reason, screen);
			app.TapText("Другое");
			Assert.Contains("Опишите причину удаления заявки", app.TapText("Подтвердить"));
			app.TapText("Закрыть");

			app.TapText("Удалить заявку");
			app.TapText("Другое");
			app.Phone.Do($"type {app.IdOf("()")} Передумал");
			Assert.Contains("Заявка успешно удалена", app.TapText("Подтвердить"));
			Assert.IsType<LoanDeletedPage>(app.Phone.CurrentPage);
			var loan = app.State.Loans.Single();
			Assert.Equal((LoanRequestState.Deleted, LoanCancelReasonType.Other, "Передумал"), (loan.State, loan.CancelReason, loan.CancelReasonText));

			app.TapText("На главную");
			Assert.IsType<MainPage>(app.Phone.CurrentPage);
			app.Phone.Do("tap _getLoanButton");
			// A deleted request no longer blocks a new one.
			MakeRequest(app);
			Assert.Equal(2, app.State.Loans.Count);
		}

		[Fact]
		public void GetLoan_RefusedByTheServer_ShowsItsReasonInAPopup()
		{
			using var app = new AppSession().Boot();
			app.LogInByPhone("9161112233");   // 1000000004: no pledged items
			Assert.True(app.Shows<MainPage>());
			Assert.Contains("Займ онлайн можно получить только при наличии оплаченных залоговых билетов", app.Phone.Do("tap _getLoanButton"));
			Assert.IsType<NotificationPopup>(app.Phone.CurrentPage);
		}

		[Fact]
		public void ExpiredRequest_SigningSaysItIsClosed_TheProfileOffersANewOne()
		{
			using var app = OnLoanPage();
			MakeRequest(app);
			// Moving the server clock on by the request lifetime expires it; the app learns this
			// only when it tries to sign.
			app.State.Now = () => DateTime.UtcNow.AddSeconds(app.State.Settings.LoanLifetimeSeconds);

			Assert.Contains("Срок действия заявки № 1 истёк: оформите новую заявку", app.TapText("ПОДПИСАТЬ"));
			var screen = app.TapText("Закрыть");
			Assert.Contains("Заявка закрыта: её больше нельзя подписать.", screen);
			Assert.DoesNotContain("Удалить заявку", screen);
			Assert.Equal(LoanRequestState.Expired, app.State.Loans.Single().State);

			// An expired request no longer counts as open, so the loan page offers a new one.
			app.TapText("╳");
			app.Phone.Do("tap _getLoanButton");
			Assert.IsType<LoanPageTemp>(app.Phone.CurrentPage);
		}

		// ---- the server's rules -----------------------------------------------------------------

		// A session of the partner's phone with the server alone.
		static (Guid Token, string DeviceId) LogIn(ServerState s, string phone = AppSession.Phone1)
		{
			// Logs in with the SMS code the server recorded, under a device id of its own, and
			// returns the token for direct calls.
			s.SendCodeByPhone(new SendCodeRequest { Phone = phone, DeviceId = "rules" });
			return (s.AuthByPhone(new AuthRequest { Phone = phone, Code = s.LastSms(phone), DeviceId = "rules" }).Value, "rules");
		}

		static MobileCreateLoanRequestDto Request((Guid Token, string DeviceId) session, decimal sum, string promocode, params string[] ranls) => new MobileCreateLoanRequestDto
		{
			Token = session.Token, DeviceId = session.DeviceId, Partner = Partner, NewLoanreq = sum, Promokod = promocode,
			Items = ranls.Select(r => new MobileLoanItem { SecurityId = r }).ToList(),
		};

		[Fact]
		public void Server_SumWithinTheMinimumAndTheItemsLimits_PromocodeGivesItsRate_OneOpenRequestAtATime()
		{
			using var app = new AppSession();
			var s = app.State;
			var me = LogIn(s);
			// Yields the single message of a refused check, or null when the sum and items pass.
			string Check(decimal sum, params string[] ranls) =>
				s.CheckTickets(new MobileCheckPzRequestDto { Token = me.Token, DeviceId = me.DeviceId, PartnerCode = Partner, LoanSum = sum, EMinloan = 0, Ranls = ranls }).Messages.SingleOrDefault();

			// 15500 is exactly ring plus chain; 999 is under the 1 000 minimum and 12001 over the
			// ring's 12 000; a foreign item, or none, gets the same refusal.
			Assert.Null(Check(15500, "0000012301", "0000012302"));
			Assert.Null(Check(1000, "0000045601"));
			Assert.Equal("Сумма займа не может быть меньше 1 000 ₽", Check(999, "0000012301"));
			Assert.Equal("Сумма займа не может быть больше 12 000 ₽ — оценки выбранных предметов", Check(12001, "0000012301"));
			Assert.Equal("Выберите предметы залога из списка", Check(1000, "0000021101"));   // no such item of his
			Assert.Equal("Выберите предметы залога из списка", Check(1000));

			// Spaces and case in the code are ignored; the result carries its 0.15 rate and each
			// item's value, 12 000 for the ring.
			var promo = s.ApplyPromocode(new MobileApplyPromocodeRequestDto { PartnerCode = Partner, Promocode = " online15 " });
			Assert.Equal((true, 0.15m, PromoStateEnum.Promocode, 12000m), (promo.IsSuccess, promo.ResultLoan, promo.PromoState, promo.CostA["0000012301"]));
			promo = s.ApplyPromocode(new MobileApplyPromocodeRequestDto { PartnerCode = Partner, Promocode = "ONLINE16" });
			Assert.Equal((false, "Промокод «ONLINE16» не найден или больше не действует"), (promo.IsSuccess, promo.Messages.Single()));
			// Without a promocode the rate follows the partner: 0.2 for this pensioner, 0.3 with
			// the tech flag.
			var pensioner = s.ApplyPromo(new MobileApplyPromoRequestDto { PartnerCode = "1000000000" });
			Assert.Equal((PromoStateEnum.Pensioner, 0.2m), (pensioner.PromoState, pensioner.ResultLoan));
			Assert.Equal(0.3m, s.ApplyPromo(new MobileApplyPromoRequestDto { PartnerCode = Partner, IsTech = true }).ResultLoan);

			// A bad promocode and an excessive sum are refused before anything is made; the
			// smartphone request gets 0.3, and while it is open a second is refused whatever its
			// code.
			Assert.Equal("Промокод «ONLINE16» не найден или больше не действует", s.CreateLoan(Request(me, 5000, "ONLINE16", "0000012301")).Messages.Single());
			Assert.StartsWith("Сумма займа не может быть больше", s.CreateLoan(Request(me, 13000, null, "0000012301")).Messages.Single());
			Assert.True(s.CreateLoan(Request(me, 9000, null, "0000045601")).IsSuccess);
			Assert.Equal(0.3m, s.Loans.Single().Rate);
			Assert.Equal("У вас уже есть заявка на займ № 1: подпишите или удалите её", s.CreateLoan(Request(me, 5000, "ONLINE15", "0000012301")).Messages.Single());
		}

		[Fact]
		public void Server_RequestMovesCreatedProcessingDelivery_ExpiresAfterItsLifetime()
		{
			using var app = new AppSession();
			var s = app.State;
			var me = LogIn(s);
			var start = DateTime.UtcNow;
			// The clock is frozen at start, so each state change is driven by setting Now to a
			// threshold taken from Settings.
			s.Now = () => start;
			Assert.True(s.CreateLoan(Request(me, 5000, null, "0000012301")).IsSuccess);
			List<LoanDto> Loans(LoanStatusEnum status) => s.GetLoans(new MobileGetLoansRequestDto { Token = me.Token, DeviceId = me.DeviceId, Partner = Partner, Status = status });
			ChecklLoanExistsResultDto Open() => s.CheckPartnerNotSignedLoans(new BaseMobileLoanRequest { Token = me.Token, DeviceId = me.DeviceId, Partner = Partner });

			// A fresh request is open and Created; at LoanProcessingSeconds it is Processing, at
			// LoanDeliverySeconds it is in Delivery with an expiry of start plus the lifetime,
			// compared in local time within a second.
			Assert.Equal((true, LoanStatusEnum.Created), (Open().IsExists, Open().loanStatus));
			Assert.Single(Loans(LoanStatusEnum.Created));
			Assert.Empty(Loans(LoanStatusEnum.Delivery));
			s.Now = () => start.AddSeconds(s.Settings.LoanProcessingSeconds);
			Assert.Equal(LoanStatusEnum.Processing, Open().loanStatus);
			Assert.Empty(Loans(LoanStatusEnum.Created));
			s.Now = () => start.AddSeconds(s.Settings.LoanDeliverySeconds);
			var loan = Loans(LoanStatusEnum.Delivery).Single();
			Assert.Equal(start.AddSeconds(s.Settings.LoanLifetimeSeconds).ToLocalTime(), loan.ExpireDate.Add(loan.ExpireTime), TimeSpan.FromSeconds(1));
			s.ChangeSettings(new SettingsChange { LoanDeliverySeconds = 1000 });
			Assert.Equal(LoanRequestState.Delivery, s.Loans.Single().State);   // it does not move back

			// At the lifetime the request expires, stops counting as open and leaves the Delivery
			// list, so a new one is accepted.
			s.Now = () => start.AddSeconds(s.Settings.LoanLifetimeSeconds);
			Assert.False(Open().IsExists);
			Assert.Empty(Loans(LoanStatusEnum.Delivery));
			Assert.Equal(LoanRequestState.Expired, s.Loans.Single().State);
			Assert.True(s.CreateLoan(Request(me, 5000, null, "0000012301")).IsSuccess);
		}

		[Fact]
		public void Server_SignCode_OnlyForAnApprovedRequest_KeptWithinTheResendInterval_WrongOnesVoidIt_RightOneMakesTheTicket()
		{
			using var app = new AppSession();
			var s = app.State;
			var me = LogIn(s);
			var start = DateTime.UtcNow;
			s.Now = () => start;
			s.CreateLoan(Request(me, 10000, null, "0000012301"));
			SendAuthMessageResponse Send() => s.SendAuthMessageToLoan(new MobileSendLoanAuthCodeRequestDto { Token = me.Token, DeviceId = me.DeviceId, Partner = Partner, LoanNum = 1 });
			SignLoanResponseDto Sign(string code) => s.CheckSignLoanCode(new MobileCheckAuthCodeRequestDto { Token = me.Token, DeviceId = me.DeviceId, Partner = Partner, LoanNum = 1, Code = code });
			CheckAuthCodeExistsResponse Exists(CheckAuthorizeType? type = null) =>
				s.CheckAuthCodeExists(new MobilePartnerAuthCodeRequestDto { Token = me.Token, DeviceId = me.DeviceId, Phone = "+7 (900) 123-45-67", OperationType = PartnerAuthOperationType.Loan, CodeType = type });

			// Before approval no code is sent and the request is not reported closed.
			Assert.Equal((false, false, "Заявка № 1 ещё на рассмотрении"), (Send().IsSuccess, Send().LoanClose, Send().Messages.Single()));
			s.Now = () => start.AddSeconds(s.Settings.LoanDeliverySeconds);
			Assert.Null(Exists());
			// The first send starts a 60 second resend interval; 10 seconds later a send reports
			// 50 left and keeps the same code, and a lookup for a notification code finds none.
			Assert.Equal((true, 60), (Send().IsSuccess, Send().ResendCodeAfter));
			var code = s.LastSms(AppSession.Phone1);
			s.Now = () => start.AddSeconds(s.Settings.LoanDeliverySeconds + 10);
			Assert.Equal(50, Send().ResendCodeAfter);
			Assert.Equal(code, s.LastSms(AppSession.Phone1));   // kept, no new SMS
			Assert.Equal((50, CheckAuthorizeType.SendSms), (Exists().ResendCodeAfter, Exists().CodeType));
			Assert.Null(Exists(CheckAuthorizeType.SendNotification));

			var wrong = code == "11111" ? "22222" : "11111";
			// Each of the MaxWrongCodeAttempts wrong codes gets the same message; after them even
			// the right code is refused.
			for (int i = 0; i < ServerState.MaxWrongCodeAttempts; i++)
				Assert.Equal("Неверный код подтверждения", Sign(wrong).Messages.Single());
			Assert.Equal("Код больше не действует: запросите новый код", Sign(code).Messages.Single());   // void after 5 wrong ones
			Send();
			code = s.LastSms(AppSession.Phone1);
			// Past CodeLifetimeSeconds the fresh code is refused; only a further send gives a code
			// that signs.
			s.Now = () => start.AddSeconds(s.Settings.LoanDeliverySeconds + 10 + s.Settings.CodeLifetimeSeconds);
			Assert.False(Sign(code).IsSuccess);   // expired
			Send();
			Assert.True(Sign(s.LastSms(AppSession.Phone1)).SignSuccess);

			var ticket = s.FindTicket("7701019001");
			// The signed request becomes an active ticket for the full 10 000 with nothing repaid,
			// and signing again reports it closed.
			Assert.Equal((10000m, 10000m, 0.25m, TicketStateTypeEnum.ACTIVE), (ticket.Loanreq, ticket.BalanceLoan, ticket.Profit, ticket.State));
			Assert.Equal((true, "Заявка № 1 уже подписана"), (Sign(code).LoanClose, Sign(code).Messages.Single()));
			var offered = s.GetLoanTickets(new BaseMobileLoanRequest { Token = me.Token, DeviceId = me.DeviceId, Partner = Partner }).SelectMany(t => t.Items).Select(i => i.Ranl);
			Assert.Equal(new[] { "0000012302", "0000045601" }, offered);   // the ring secures the new loan

			s.CreateLoan(Request(me, 9000, null, "0000045601"));
			// A day later the smartphone request is signed by push: with no wait and no
			// confirmation the call succeeds without signing, and once confirmation is set it
			// signs.
			s.Now = () => start.AddDays(1);
			var push = new MobileSendAuthCodeRequestDto { Token = me.Token, DeviceId = me.DeviceId, Partner = Partner, LoanNum = 2 };
			s.ChangeSettings(new SettingsChange { LoanPushWaitSeconds = 0 });
			var unconfirmed = s.SignLoanNotification(push).Result;
			Assert.Equal((true, false), (unconfirmed.IsSuccess, unconfirmed.SignSuccess));
			s.ChangeSettings(new SettingsChange { LoanPushConfirmed = true });
			Assert.True(s.SignLoanNotification(push).Result.SignSuccess);
			Assert.Equal(LoanRequestState.Signed, s.Loans.Last().State);
		}
	}
}
