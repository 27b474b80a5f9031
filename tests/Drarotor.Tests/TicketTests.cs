/*
 * Covers the tickets tab and ticket payments. It checks the active and archive lists, a ticket's
 * PDFs, item photo and rate page, and card payment with an SMS code. It also checks SBP payment
 * through a bank app, QR payment, the sum checks on the pay sheet, cancelling, paying in full, and
 * the server's own payment rules. OnTickets boots, logs in and opens the tickets tab;
 * PayFirstTicket fills in the first ticket's pay sheet. ChangeTicket edits the server's ticket by
 * its JSON field names, so the app's next fetch must see the change. The last test calls the
 * server state directly without booting the app.
 */
using System.IO;
using System.Linq;
using System.Text.Json.Nodes;
using drarotor.pawn;
using drarotor.pawn.Classes;
using drarotor.pawn.Dto;
using Drarotor.Server;
using Xamarin.Forms;
using Xunit;

namespace Drarotor.Tests
{
	public class TicketTests
	{
		/// <summary>
		/// With these numbers the full debt is 20 000 + 1 240.50 = 21 240.50.
		/// </summary>
		const string Ticket1 = "7701010123";   // 20 000 loan + 1 240.50 interest; a part up to 15 000 with the SMS code

		static AppSession OnTickets(string phone = AppSession.Phone1)
		{
			var app = new AppSession().Boot();
			app.LogInByPhone(phone);
			app.Phone.Do("tap _ticketButton");
			return app;
		}

		// The first ticket's pay sheet, a sum typed, the bank's terms accepted.
		static void PayFirstTicket(AppSession app, string sum)
		{
			// "(icon Y)" is the text of the first ticket's pay icon as the screen renders it.
			app.TapText("(icon Y)");
			// The prefilled sum is cleared before typing, and accepting the bank's terms comes
			// last.
			app.Phone.Do("tap _clearSumButton");
			app.Phone.Do("type _sumEntry " + sum);
			app.Phone.Do("tap _payConfirm");
		}

		[Fact]
		public void TicketsTab_ListsActiveAndArchived_PullShowsServerChange_EmptyWithoutTickets()
		{
			using (var app = OnTickets())
			{
				var screen = app.Phone.Screen();
				Assert.Contains(Ticket1 + " от 01.04.2025 г.", screen);
				Assert.Contains("7701020456 от 15.04.2025 г.", screen);
				Assert.DoesNotContain("7701010077", screen);
				Assert.Contains("7701010077 от 10.11.2024 г.", app.Phone.Do("tap _archiveButton"));

				app.Phone.Do("tap _activeButton");
				// balanceLoan changes only on the server, so the pull-to-refresh must fetch it.
				// The expected text is built with the app's own FormatUtils, so the check does not
				// depend on the number format.
				app.State.ChangeTicket("7701020456", new JsonObject { ["balanceLoan"] = 7777 });
				Assert.Contains(FormatUtils.AmountWholePart(7777m), app.Phone.Do("refresh _refreshTicketView"));
			}
			using var other = OnTickets("9161112233");
			// A partner without tickets sees the empty-list message.
			Assert.Contains("Нет активных залоговых билетов", other.Phone.Screen());
		}

		[Fact]
		public void TicketInfo_DownloadsPdfs_ShowsItemPhoto_OpensRatePage()
		{
			using var app = OnTickets();
			app.Phone.Do("tap _ticketCollectionView 1");
			app.Phone.Do("tap _ticketPdfButton");
			// Checks that the tray shows a single entry for this file, that the file is saved
			// under the session's files folder starting with a PDF header, and that the agreements
			// list is still on screen.
			void Downloaded(string file)
			{
				Assert.Equal("1: Загрузка завершена — " + file, app.Phone.Do("notifications"));
				Assert.StartsWith("%PDF-", File.ReadAllText(Path.Combine(app.Dir, "files", file)));
				Assert.Contains("_agreementsCollectionView", app.Phone.Screen());   // posting the notification leaves the screen as it was
			}
			// The first agreement downloads as the ticket number plus "-2.pdf", and "Скачать
			// договор" downloads the ticket number plus ".pdf".
			app.Phone.Do("tap _agreementsCollectionView 1");
			Downloaded(Ticket1 + "-2.pdf");
			app.TapText("Скачать договор");
			Downloaded(Ticket1 + ".pdf");

			// Ticket info lists the item with its 4×3 photo. Tapping the item number opens the
			// photo, ↻ rotates it 90°, and Закрыть hides the photo layout.
			Assert.Contains("Кольцо золото 585, фианит (Image: PNG 4×3)", app.Phone.Do("tap _ticketInfoButton"));
			app.TapText("0000012301");
			Assert.Contains("Image: PNG 4×3, rotated 90°", app.TapText("↻"));
			app.TapText("Закрыть");
			Assert.False(app.Find<View>("_imageLayout").IsVisible);

			app.Phone.Do("tap _rateButton");
			Assert.True(app.Shows<RateLombardPage>());
			Assert.Contains($"WebView: {app.Url}/rate/77-01010", app.Phone.Screen());
			app.Phone.Do("tap _cancelButton");
			Assert.IsType<MainPage>(app.Phone.CurrentPage);
		}

		[Fact]
		public void PayByCard_PartWithSmsCode_AppliedAfterTheBanksSuccessPage()
		{
			using var app = OnTickets();
			// 5 000 is a part payment within the 15 000 limit, so it needs an SMS code.
			PayFirstTicket(app, "5000");
			app.Phone.Do("tap _payConfirmLabelUrl");
			Assert.EndsWith("/bank/conditions", app.Phone.Opened.Last());

			// With the server closed, pay shows ServerClosePage; back and reopening the server let
			// the payment continue.
			app.State.ChangeSettings(new SettingsChange { CanWork = false, Message = "Технические работы" });
			app.Phone.Do("tap _payButton");
			Assert.True(app.Shows<ServerClosePage>());
			app.Phone.Do("back");
			app.State.ChangeSettings(new SettingsChange { CanWork = true });

			Assert.Contains("отправлено СМС с кодом", app.Phone.Do("tap _payButton"));
			var code = app.State.LastSms(AppSession.Phone1);
			// The wrong code always differs from the five-digit code sent.
			app.Phone.Do("type _codeEntry " + (code == "00000" ? "11111" : "00000"));
			Assert.Contains("Код не верен", app.Phone.Do("tap _payButton"));
			app.Phone.Do("type _codeEntry " + code);
			app.Phone.Do("tap _payButton");
			Assert.True(app.Shows<PayPage>());

			// A part payment covers the interest first: 5 000 − 1 240.50 = 3 759.50 off the loan,
			// and 20 000 − 3 759.50 = 16 240.50.
			Assert.Contains("Платёж совершён успешно!", app.Phone.Do("link 1"));   // Оплатить
			var ticket = app.State.FindTicket(Ticket1);
			Assert.Equal((0m, 16240.50m), (ticket.ProfitAm, ticket.BalanceLoan));
			// OK returns to the list, which shows the new balance.
			Assert.Contains(FormatUtils.AmountWholePart(16240.50m), app.Phone.Do("tap _okButton"));
		}

		[Fact]
		public void PayBySbp_BankAppMissing_ThenInstalled()
		{
			using var app = OnTickets();
			app.TapText("(icon Y)");
			app.Phone.Do("tap _percentButton");
			app.Phone.Do("tap _paySbpButton");
			// With no bank app installed, choosing the bank reports that the app was not found.
			Assert.Contains("Приложение банка не найдено на устройстве", app.Phone.Do("link 2"));
			app.Phone.Do("tap _cancelButton");
			app.Phone.Do("quit");

			// The session boots again with a bank app available. The phone then opens the bank's
			// scheme URI with a QR path, the app goes to the background, and resume returns to
			// MainPage.
			app.Boot("bank100000000004");
			app.Phone.Do("tap _ticketButton");
			app.TapText("(icon Y)");
			app.Phone.Do("tap _percentButton");
			app.Phone.Do("tap _paySbpButton");
			Assert.Contains("the app is in the background", app.Phone.Do("link 2"));
			Assert.StartsWith("bank100000000004://qr.nspk.ru/", app.Phone.Opened.Last());
			app.Phone.Do("resume");
			Assert.IsType<MainPage>(app.Phone.CurrentPage);
		}

		[Fact]
		public void PayByQr_ShowsTheQrCode_RefusedWhenTheTicketCantBePaidByTransfer()
		{
			using var app = OnTickets();
			app.TapText("(icon Y)");
			// The full sum is 21 240.50. The \1 back-reference makes the regex accept only a
			// square QR image, and the server records a qr payment for that sum.
			app.Phone.Do("tap _allSumButton");
			app.Phone.Do("tap _payQrButton");
			Assert.True(app.Shows<PayQrPage>());
			Assert.Matches(@"Image: PNG (\d+)×\1", app.Phone.Screen());
			Assert.Equal(("qr", 21240.50m), (app.State.Payments.Last().Method, app.State.Payments.Last().Sum));
			app.Phone.Do("tap _cancelButton");

			app.TapText("(icon Y)");
			app.Phone.Do("tap _allSumButton");
			// The sheet is opened before percPayValidFr is set to "0", so the refusal rests on the
			// ticket as the server has it at tap time.
			app.State.ChangeTicket(Ticket1, new JsonObject { ["percPayValidFr"] = "0" });
			Assert.Contains("Залоговый билет нельзя оплатить переводом", app.Phone.Do("tap _payQrButton"));
		}

		[Fact]
		public void SmsNotReceived_SendsTheSupportMessage()
		{
			using var app = OnTickets();
			PayFirstTicket(app, "5000");
			// The pay tap sends an SMS code and opens code entry. The "not received" button then
			// stores a support message naming the ticket and shows a toast.
			app.Phone.Do("tap _payButton");

			app.Phone.Do("tap _smsNotReceivedButton");

			var message = app.State.Messages.Last();
			Assert.Equal(("Поддержка", "Не приходят смс для оплаты, билет " + Ticket1), (message.Caption, message.Text));
			Assert.Contains("Данные отправлены в службу поддержки", app.Phone.Toasts);
		}

		[Fact]
		public void PaySheet_ChecksTheSumAgainstTheTicketAsTheServerHasItNow()
		{
			using var app = OnTickets();
			PayFirstTicket(app, "100");
			// Applies an optional server change, then types the sum, taps pay and returns the
			// error label's text. Changes stay in place for the later calls.
			string Pay(string sum, JsonObject change = null)
			{
				if (change != null)
					app.State.ChangeTicket(Ticket1, change);
				app.Phone.Do("type _sumEntry " + sum);
				app.Phone.Do("tap _payButton");
				return app.Find<Label>("_sumErrorLabel").Text;
			}

			// 100 is below the 1 240.50 interest; the expected text uses the same N2 format as the
			// app.
			Assert.Equal("*сумма должна быть не менее: " + 1240.50m.ToString("N2") + " ₽", Pay("100"));
			// 0.5 is under the 1 ₽ floor.
			Assert.Equal("*сумма должна быть не менее: 1 ₽", Pay("0.5"));
			// 16 000 is a part above the 15 000 limit but below the debt.
			Assert.StartsWith("*недопустимая сумма оплаты", Pay("16000"));
			// With the part limit raised to 50 000, 30 000 is checked against the full debt of 21
			// 240.50 instead.
			Assert.Equal("*сумма должна быть не более: " + 21240.50m.ToString("N2") + " ₽", Pay("30000", new JsonObject { ["maxSummPrPay"] = 50000 }));
			// When full payment is not allowed, only the exact interest is accepted.
			Assert.Equal("*сумма должна быть равна процентам: " + 1240.50m.ToString("N2") + " ₽", Pay("5000", new JsonObject { ["isCanBePaidFull"] = false }));
			// Full payment is allowed again, but percPayValidFr "0" refuses it; setting
			// percPayValidPr to "0" next refuses part payments too.
			Assert.Equal("*невозможно совершить полную оплату.", Pay("21240.50", new JsonObject { ["isCanBePaidFull"] = true, ["percPayValidFr"] = "0" }));
			Assert.Equal("*невозможно совершить частичную оплату.", Pay("5000", new JsonObject { ["percPayValidPr"] = "0" }));
			// None of the refused sums created a payment on the server.
			Assert.Empty(app.State.Payments);
		}

		[Fact]
		public void Payment_InterestFirst_CancelLeavesTheTicket_FullDebtMovesItToTheArchive()
		{
			using var app = OnTickets();
			app.TapText("(icon Y)");
			// The percent button picks the interest sum.
			app.Phone.Do("tap _percentButton");
			app.Phone.Do("tap _payConfirm");
			app.Phone.Do("tap _payButton");
			// Cancelling on the bank page returns to MainPage, marks the payment Cancelled and
			// leaves the interest owed.
			app.Phone.Do("link 2");   // Отмена
			Assert.IsType<MainPage>(app.Phone.CurrentPage);
			Assert.Equal(PaymentStatus.Cancelled, app.State.Payments.Last().Status);
			Assert.Equal(1240.50m, app.State.FindTicket(Ticket1).ProfitAm);

			app.TapText("(icon Y)");
			app.Phone.Do("tap _percentButton");
			app.Phone.Do("tap _payConfirm");
			app.Phone.Do("tap _payButton");
			app.Phone.Do("link 1");   // Оплатить
			var ticket = app.State.FindTicket(Ticket1);
			// Paying the interest zeroes it, leaves the 20 000 loan and keeps the ticket active.
			Assert.Equal((0m, 20000m, TicketStateTypeEnum.ACTIVE), (ticket.ProfitAm, ticket.BalanceLoan, ticket.State));

			app.Phone.Do("tap _okButton");
			app.TapText("(icon Y)");
			// The full sum is now the 20 000 loan, and paying it moves the ticket from the active
			// list to the archive.
			app.Phone.Do("tap _allSumButton");
			app.Phone.Do("tap _payConfirm");
			app.Phone.Do("tap _payButton");
			app.Phone.Do("link 1");
			app.Phone.Do("tap _okButton");
			Assert.Equal(TicketStateTypeEnum.ARCHIVE, app.State.FindTicket(Ticket1).State);
			Assert.DoesNotContain(Ticket1, app.Phone.Screen());
			Assert.Contains(Ticket1, app.Phone.Do("tap _archiveButton"));
		}

		[Fact]
		public void Server_RefusesSumOutOfRangeAndPartWithoutVerifiedCode_AppliesOnlyWhatTheAppAndTheBankBothReport()
		{
			using var app = new AppSession();
			// Builds a card payment for Ticket1 with an optional SMS code. A null Text means the
			// server refused it.
			PaymentResponse Create(decimal sum, string code = null) => app.State.CreatePayment(new PaymentCreateRequest
			{
				Partner = "1000000001", TicketCode = Ticket1, PaySum = sum, PaymentMethod = "card", MessageCode = code,
			}, "http://127.0.0.1/");

			Assert.Null(Create(1000m).Text);       // below the interest
			// 21 240.51 is one kopeck above the debt, and 15 000.01 is just above the part limit.
			Assert.Null(Create(21240.51m).Text);   // above the debt
			Assert.Null(Create(15000.01m).Text);   // a part above MaxSummPrPay
			Assert.Null(Create(5000m).Text);       // a part without a code
			app.State.SendPayCode(new SendPayCodeRequest { Partner = "1000000001", Phone = AppSession.Phone1, TicketCode = Ticket1 });
			var code = app.State.LastSms(AppSession.Phone1);
			// A code that was sent but not yet verified is not enough.
			Assert.Null(Create(5000m, code).Text); // sent, not verified
			// Once the code is verified, a different code is still refused.
			Assert.True(app.State.AuthPayCode(new AuthPayRequest { Partner = "1000000001", Phone = AppSession.Phone1, TicketCode = Ticket1, Code = code }));
			Assert.Null(Create(5000m, code == "00000" ? "11111" : "00000").Text);

			var page = Create(5000m, code).Text;
			// The accepted payment returns a bank page URL ending in /bank/ plus its id.
			Assert.EndsWith("/bank/" + app.State.Payments.Single().Id, page);
			Assert.True(app.State.BankSuccess(app.State.Payments.Single().Id));
			Assert.Equal(1240.50m, app.State.FindTicket(Ticket1).ProfitAm);   // not without the app's AddPartnerPay(Success)
			Assert.Null(Create(5000m, code).Text);                             // the code served one payment
		}
	}
}
