/*
 * Covers the profile tab of a logged-in session. It checks refreshing server changes, the support
 * question form and its validation, the contact links, the chat page and the keyboard mode, and
 * the bonuses page with its PDF download. It also checks personal offers, logging out, deleting
 * the account, a token revoked from another device, and the error popup after a failed call. Each
 * test logs in through _loggedIn and changes server data via app.State. Some checks read the
 * client's saved token in ClientService.Data or the platform notifications in
 * NotificationCenter.Posted.
 */
using System.IO;
using System.Linq;
using Android.App;
using drarotor.pawn;
using drarotor.pawn.Dto;
using drarotor.pawn.Services;
using drarotor.pawn.Views.PromoPers;
using Drarotor.Server;
using Xamarin.Forms;
using Xunit;
using AndroidSpecific = Xamarin.Forms.PlatformConfiguration.AndroidSpecific;

namespace Drarotor.Tests
{
	public class ProfileTests
	{
		/// <summary>
		/// The default is the session's first phone; other tests pass another number to log in as a
		/// partner with different data.
		/// </summary>
		private static AppSession _loggedIn(string phone = AppSession.Phone1)
		{
			var app = new AppSession().Boot();
			app.LogInByPhone(phone);
			Assert.True(app.Shows<MainPage>());
			return app;
		}

		[Fact]
		public void HomeData_RefreshShowsServerChanges_BonusPanelNotificationFrameAndTabs()
		{
			using var app = _loggedIn();
			// The panel groups thousands with a space, while the bonus sheet's total below uses a
			// comma, so both formats are checked.
			Assert.Contains("Бонусы: 1 500.50 ₽", app.Phone.Screen());

			// The name and balances change only on the server; the refresh button must fetch them
			// before the bonus sheet shows them.
			app.State.ChangePartner(new PartnerChange { Partner = "1000000001", Name = "Иоанн", CustCoverAcc = 2750.25m, CoverAll = 22000 });
			app.Phone.Do("tap _refreshButton");
			var screen = app.Phone.Do("tap _bonusButton");
			Assert.Contains("Иоанн Иванович Иванов", screen);
			Assert.Contains("Бонусы: 2 750.25 ₽", screen);
			Assert.Contains("Всего: 22,000.00 ₽", screen);
			app.Phone.Do("back");

			// Each bottom button must switch to its tab, identified by a heading that only that
			// tab shows.
			Assert.Contains("УВЕДОМЛЕНИЯ", app.Phone.Do("tap _notificationFrame"));
			Assert.Contains("ЮВЕЛИРНЫЕ ИЗДЕЛИЯ", app.Phone.Do("tap _calculatorButton"));
			Assert.Contains("АКТИВНЫЕ", app.Phone.Do("tap _ticketButton"));
			Assert.Contains("Ломбарды", app.Phone.Do("tap _pawnButton"));
			Assert.Contains("СПЕЦИАЛЬНЫЕ ПРЕДЛОЖЕНИЯ", app.Phone.Do("tap _actionButton"));
			Assert.Contains("Мои бонусы", app.Phone.Do("tap _profileButton"));
		}

		[Fact]
		public void AskQuestion_SendsTheMessageToSupportAndClosesTheForm()
		{
			using var app = _loggedIn();
			app.TapText("Задать вопрос");
			// The email field is prefilled from the partner's profile.
			Assert.Equal("ivanov@example.com", app.Find<Entry>("_email").Text);

			app.Phone.Do("type _comment Когда работает отделение?");
			app.Phone.Do("tap _sendButton");

			// Exactly one message is stored on the server, carrying the partner number, the
			// support caption, the full name, the email and the typed text.
			var message = Assert.Single(app.State.Messages);
			Assert.Equal(("1000000001", "Поддержка", "Иван Иванович Иванов", "ivanov@example.com", "Когда работает отделение?"),
				(message.Partner, message.Caption, message.Name, message.Email, message.Text));
			// A successful send hides the form.
			Assert.False(app.Find<View>("_bottomControl").IsVisible);
		}

		[Fact]
		public void AskQuestion_SendStaysOffUntilTheEmailIsValidAndTheCommentIsGiven()
		{
			using var app = _loggedIn();
			app.TapText("Задать вопрос");
			var send = app.Find<View>("_sendButton");

			// A comment of spaces alone does not count as given.
			app.Phone.Do("type _comment   ");
			Assert.False(send.IsEnabled);
			app.Phone.Do("type _comment Вопрос");
			// An email with nothing after @ keeps send off even though a comment is present, and a
			// blank email does the same.
			app.Phone.Do("type _email ivanov@");
			Assert.False(send.IsEnabled);
			app.Phone.Do("type _email  ");
			Assert.False(send.IsEnabled);
			app.Phone.Do("type _email ivanov@example.com");
			Assert.True(send.IsEnabled);
		}

		[Fact]
		public void CompanyPhoneAndEmail_OpenTheDialerAndTheMailComposer()
		{
			using var app = _loggedIn();

			// Tapping the phone number and then the email hands a tel: URI and a mailto: URI with
			// a subject to the phone, in that order.
			app.TapText("+78005553535");
			app.TapText("info@pawnshop.example");

			Assert.Equal("tel:+78005553535", app.Phone.Opened[0]);
			Assert.StartsWith("mailto:info@pawnshop.example?subject=", app.Phone.Opened[1]);
		}

		[Fact]
		public void Chat_OpensChatraPageAndClosesBackToTheProfile()
		{
			using var app = _loggedIn();
			// Reads the Android soft-input adjust mode of the current Application each time it is
			// called, so it can be compared before and after closing the chat.
			var softInput = () => Xamarin.Forms.Application.Current.GetValue(AndroidSpecific.Application.WindowSoftInputModeAdjustProperty);

			var screen = app.Phone.Do("tap _toChartaButton");
			Assert.IsType<ChatraPage>(app.Phone.CurrentPage);
			Assert.Contains("WebView: https://jivo.chat/", screen);
			// While the chat page is open the keyboard resizes the window, and closing the chat
			// puts back pan mode.
			Assert.Equal(AndroidSpecific.WindowSoftInputModeAdjust.Resize, softInput());

			app.Phone.Do("tap _cancelButton");
			Assert.IsType<MainPage>(app.Phone.CurrentPage);
			Assert.Equal(AndroidSpecific.WindowSoftInputModeAdjust.Pan, softInput());
		}

		[Fact]
		public void Bonuses_CoversPageShowsTheBalancesAndTheRatingDownloadsTheLoyaltyProgramme()
		{
			using var app = _loggedIn();

			var screen = app.Phone.Do("tap _toCoversButton");
			Assert.IsType<CoversPage>(app.Phone.CurrentPage);
			Assert.Contains("Ваш кредитный рейтинг B", screen);
			Assert.Contains("Бонус за отзыв", screen);

			app.TapText("Кредитный рейтинг");
			// The programme is saved in the app's FilesDir under this name and must begin with a
			// PDF header.
			var file = Path.Combine(Android.App.Application.Context.FilesDir.AbsolutePath, "Программа лояльности.pdf");
			Assert.StartsWith("%PDF-", File.ReadAllText(file));
			// Exactly one platform notification is posted, titled as finished, with the file name
			// as its text.
			var posted = Assert.Single(NotificationCenter.Posted).Notification;
			Assert.Equal(("Загрузка завершена", "Программа лояльности.pdf"), (posted.ContentTitle, posted.ContentText));

			app.Phone.Do("tap _cancelButton");
			Assert.IsType<MainPage>(app.Phone.CurrentPage);
		}

		[Fact]
		public void PersonalOffers_ListThePartnersPromos_AnotherPartnerHasNone()
		{
			// The two sessions run one after the other in separate using blocks, so the first is
			// disposed before the second boots.
			using (var app = _loggedIn())
			{
				var screen = app.Phone.Do("tap _toPromosPersButton");
				Assert.IsType<PromoPersPage>(app.Phone.CurrentPage);
				Assert.Contains("Золото: ставка 0,15% в день", screen);
				Assert.Contains("Техника: первый месяц без переплаты", screen);
				app.Phone.Do("back");
				Assert.IsType<MainPage>(app.Phone.CurrentPage);
			}
			using (var other = _loggedIn("9161112233"))
			{
				other.Phone.Do("tap _toPromosPersButton");
				// For the partner without offers, the view model's list is checked directly, and
				// no offer footer text may appear on screen.
				Assert.Empty(((drarotor.pawn.ViewModels.PromoPers.PromoPersViewModel)other.Phone.CurrentPage.BindingContext).PersonalPromos);
				Assert.DoesNotContain("Акция действительна", other.Phone.Screen());
			}
		}

		[Fact]
		public void LogOut_ForgetsTheLogin_TheNextLoginEndsTheOldToken()
		{
			using var app = _loggedIn();
			// This is the token the client saved. After the next login the server must no longer
			// map it to any partner.
			var oldToken = ClientService.Data.Token.Value;

			app.Phone.Do("tap #1");
			app.TapText("ВЫЙТИ");
			Assert.IsType<LoginPage>(app.Phone.CurrentPage);
			// Quitting and booting again proves the logout was saved: the app starts on LoginPage,
			// not MainPage.
			app.Phone.Do("quit");
			app.Boot();
			Assert.True(app.Shows<LoginPage>());

			app.LogInByPhone();
			Assert.True(app.Shows<MainPage>());
			Assert.Null(app.State.PartnerOfToken(oldToken));
		}

		[Fact]
		public void DeleteAccount_NeedsAReason_ThenEndsTheSessionAndTheLogin()
		{
			using var app = _loggedIn();
			var token = ClientService.Data.Token.Value;
			app.Phone.Do("tap #1");
			app.TapText("Удалить аккаунт");

			// Confirming without a reason is refused with a prompt, and the page stays open.
			Assert.Contains("Укажите причину удаления аккаунта", app.Phone.Do("tap _deleteUserConfirmButton"));
			app.Phone.Do("type _deleteUserReasonEntry Больше не пользуюсь");
			app.Phone.Do("tap _deleteUserConfirmButton");

			Assert.IsType<LoginPage>(app.Phone.CurrentPage);
			// The server marks the partner deleted with the given reason and drops the token.
			var partner = app.State.Partners.Single(p => p.Partner == "1000000001");
			Assert.Equal((true, "Больше не пользуюсь"), (partner.Deleted, partner.DeleteReason));
			Assert.Null(app.State.PartnerOfToken(token));
			// After deletion, the same phone number is reported as not found at login.
			app.Phone.Do($"type _phoneEntry {AppSession.Phone1}");
			Assert.Contains("Мы не нашли ваш номер телефона", app.Phone.Do("tap _nextButton"));
		}

		[Fact]
		public void RevokedToken_SendsTheAppBackToLogin()
		{
			using var app = _loggedIn();
			// The app is quit before the server changes, so the saved login is only checked at the
			// next boot.
			app.Phone.Do("quit");
			// the partner deletes the account from another phone
			var other = app.State.AuthByPassport(new AuthRequest { Partner = "1000000001", Passport = "4510123456", NotVerifyPhone = true, DeviceId = "other" });
			app.State.DeleteUser(new DeleteUserRequest { Token = other.Value, DeviceId = "other", Partner = "1000000001", Reason = "другой телефон" });

			// Booting with the saved login must end on LoginPage, because the partner was deleted
			// on the server.
			app.Boot();

			Assert.True(app.Shows<LoginPage>());
		}

		[Fact]
		public void FailedCall_ShowsTheErrorPopupWhoseCloseReturnsToMainPage()
		{
			using var app = _loggedIn();
			// With the server stopped, the next call from the app fails and the error popup is
			// shown.
			app.StopServer();

			var screen = app.Phone.Do("tap _toCoversButton");
			Assert.Contains("== NotificationPopup (popup) ==", screen);
			Assert.Contains("Возможно отсутствует связь с сервером", screen);

			// the close unwinds the modal pages to MainPage and reloads its data, which fails again while the server is away
			app.TapText("Закрыть");
			Assert.Empty(Xamarin.Forms.Application.Current.MainPage.Navigation.ModalStack);
			Assert.IsType<NotificationPopup>(app.Phone.CurrentPage);
		}
	}
}
