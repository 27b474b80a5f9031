/*
 * Covers start-up and login, each test on a fresh AppSession. It checks the load page followed by
 * the login page, login by phone and SMS code, and codes that are wrong, expired or tried too
 * often. It also checks the phone length rule, the resend timer, login by partner number and
 * passport, restarting with a saved login, and the server's forced-update and closed settings.
 * Server settings are changed through app.State before Boot or between steps. Its Now clock is
 * moved forward so codes expire and timers run out without real waiting.
 */
using System;
using System.Linq;
using drarotor.pawn;
using Drarotor.Server;
using Xamarin.Forms;
using Xunit;

namespace Drarotor.Tests
{
	public class StartAndLoginTests
	{
		[Fact]
		public void FirstStart_ShowsLoadPageThenLoginPage()
		{
			using var app = new AppSession().Boot();

			// StartScreen holds the first screen rendered at boot, which is LoadPage before
			// LoginPage replaces it.
			Assert.StartsWith("== LoadPage ==", app.Phone.StartScreen.Trim());
			Assert.True(app.Shows<LoginPage>());
			Assert.Contains("ДАЛЕЕ", app.Phone.Screen());
		}

		[Fact]
		public void LogInByPhoneAndSmsCode_OpensMainPageWithItsTabs()
		{
			using var app = new AppSession().Boot();

			app.LogInByPhone();

			Assert.True(app.Shows<MainPage>());
			// Collects the slide controls inside _content in child order, which fixes both the
			// five tabs and their order.
			var tabs = app.Find<Grid>("_content").Children.OfType<ISlideControl>().Select(c => c.GetType()).ToArray();
			Assert.Equal(new[] { typeof(ProfileView), typeof(CalculatorView), typeof(TicketListView), typeof(MapView), typeof(ActionInfoView) }, tabs);
			Assert.Contains("Иван Иванович Иванов", app.Phone.Screen());
		}

		[Fact]
		public void WrongCode_ShowsThePagesError()
		{
			using var app = new AppSession().Boot();
			app.Phone.Do($"type _phoneEntry {AppSession.Phone1}");
			app.Phone.Do("tap _nextButton");
			// The wrong code always differs from the one sent: "1111" when the sent code is
			// "0000", otherwise "0000".
			var wrong = app.State.LastSms(AppSession.Phone1) == "0000" ? "1111" : "0000";

			app.Phone.Do($"type _codeEntry {wrong}");
			var screen = app.Phone.Do("tap _loginButton");

			Assert.Contains("Код не верен!", screen);
			Assert.IsType<LoginPage>(app.Phone.CurrentPage);
		}

		[Fact]
		public void ExpiredCodeAndCodeAfterFiveWrongTries_AreRefused()
		{
			using var app = new AppSession().Boot();
			app.Phone.Do($"type _phoneEntry {AppSession.Phone1}");
			app.Phone.Do("tap _nextButton");
			var start = DateTime.UtcNow;
			var expired = app.State.LastSms(AppSession.Phone1);
			// The clock jumps six minutes ahead but keeps running with real time, so the correct
			// code is refused as expired.
			app.State.Now = () => start.AddMinutes(6) + (DateTime.UtcNow - start);
			app.Phone.Do($"type _codeEntry {expired}");
			Assert.Contains("Код не верен!", app.Phone.Do("tap _loginButton"));

			// Cancel goes back to phone entry, where a fresh code is requested.
			app.Phone.Do("tap _cancelButton");
			app.Phone.Do($"type _phoneEntry {AppSession.Phone1}");
			app.Phone.Do("tap _nextButton");
			var code = app.State.LastSms(AppSession.Phone1);
			var wrong = code == "0000" ? "1111" : "0000";
			// After MaxWrongCodeAttempts wrong tries, even the correct code is refused.
			for (int i = 0; i < ServerState.MaxWrongCodeAttempts; i++)
			{
				app.Phone.Do($"type _codeEntry {wrong}");
				app.Phone.Do("tap _loginButton");
			}
			app.Phone.Do($"type _codeEntry {code}");

			Assert.Contains("Код не верен!", app.Phone.Do("tap _loginButton"));
			Assert.IsType<LoginPage>(app.Phone.CurrentPage);
		}

		[Fact]
		public void EmptyOrShortPhone_IsRefused()
		{
			using var app = new AppSession().Boot();

			Assert.False(app.Find<View>("_nextButton").IsEnabled);
			// Six digits leave Next disabled and show the ten-digit hint. Tapping Next anyway
			// sends no SMS.
			var screen = app.Phone.Do("type _phoneEntry 912345");

			Assert.False(app.Find<View>("_nextButton").IsEnabled);
			Assert.Contains("укажите 10 цифр номера телефона", screen);
			app.Phone.Do("tap _nextButton");
			Assert.Null(app.State.LastSms("912345"));
			Assert.IsType<LoginPage>(app.Phone.CurrentPage);
		}

		[Fact]
		public void CodeIsSentAgainAfterItsTimer()
		{
			using var app = new AppSession().Boot();
			// The server's resend interval is set before the first code is sent.
			app.State.ChangeSettings(new SettingsChange { ResendIntervalSeconds = 600 });
			app.Phone.Do($"type _phoneEntry {AppSession.Phone1}");
			app.Phone.Do("tap _nextButton");
			var start = DateTime.UtcNow;
			var first = app.State.LastSms(AppSession.Phone1);
			app.Phone.Do("tap _cancelButton");

			// the code sent almost 300 s ago: the page's timer has seconds left
			app.State.Now = () => start.AddSeconds(297) + (DateTime.UtcNow - start);
			app.Phone.Do($"type _phoneEntry {AppSession.Phone1}");
			app.Phone.Do("tap _nextButton");
			// The resend button stays hidden while the page's timer runs. WaitFor polls until the
			// few remaining seconds have passed and the button appears.
			Assert.False(app.Find<View>("_sendCodeButton").IsVisible);
			Assert.True(app.Phone.WaitFor(() => app.Find<View>("_sendCodeButton").IsVisible));

			// The clock moves past 300 s before the resend tap.
			app.State.Now = () => start.AddSeconds(303) + (DateTime.UtcNow - start);
			app.Phone.Do("tap _sendCodeButton");
			var second = app.State.LastSms(AppSession.Phone1);
			// After the resend, the first code no longer logs in; only the second one does.
			app.Phone.Do($"type _codeEntry {first}");
			app.Phone.Do("tap _loginButton");
			Assert.IsType<LoginPage>(app.Phone.CurrentPage);
			app.Phone.Do($"type _codeEntry {second}");
			app.Phone.Do("tap _loginButton");

			Assert.True(app.Shows<MainPage>());
		}

		[Fact]
		public void LogInByLoginAndPassport_WrongPassportIsRefused()
		{
			using var app = new AppSession().Boot();
			app.Phone.Do($"type _phoneEntry {AppSession.Phone1}");
			app.Phone.Do("tap _nextButton");
			app.Phone.Do("tap _loginPassportButton");
			app.Phone.Do("type _partnerEntry 1000000001");

			// A passport number that does not match the partner is refused, and the matching one
			// logs in.
			app.Phone.Do("type _passportCodeEntry 4510000000");
			Assert.Contains("Данные не совпадают", app.Phone.Do("tap _loginButton"));

			app.Phone.Do("type _passportCodeEntry 4510123456");
			app.Phone.Do("tap _loginButton");
			Assert.True(app.Shows<MainPage>());
		}

		[Fact]
		public void StartAgainWithSavedLogin_OpensMainPage()
		{
			using var app = new AppSession().Boot();
			app.LogInByPhone();
			Assert.True(app.Shows<MainPage>());
			// Quitting and booting the same session keeps the saved login, so MainPage opens
			// without logging in again.
			app.Phone.Do("quit");

			app.Boot();

			Assert.True(app.Shows<MainPage>());
		}

		[Fact]
		public void UpdateRequired_ShowsUpdatePageThatOpensTheStore()
		{
			using var app = new AppSession();
			// The minimum version is raised before Boot, so the start-up check shows UpdatePage,
			// whose button opens the store listing.
			app.State.ChangeSettings(new SettingsChange { MinVersion = "2.0" });
			app.Boot();

			Assert.True(app.Shows<UpdatePage>());
			app.Phone.Do("tap _updateButton");
			Assert.Contains("market://details?id=drarotor.pawn", app.Phone.Opened);
		}

		[Fact]
		public void ServerRefusesWork_ShowsItsMessageUntilWorkIsAllowedAgain()
		{
			using var app = new AppSession();
			// The server refuses work before Boot and shows its message. After work is allowed,
			// sleep and resume make the app check again and go on to LoginPage.
			app.State.ChangeSettings(new SettingsChange { CanWork = false, Message = "Технические работы до 12:00" });
			app.Boot();

			Assert.True(app.Shows<ServerClosePage>());
			Assert.Contains("Технические работы до 12:00", app.Phone.Screen());

			app.State.ChangeSettings(new SettingsChange { CanWork = true });
			app.Phone.Do("sleep");
			app.Phone.Do("resume");
			Assert.True(app.Shows<LoginPage>());
		}

		[Fact]
		public void BonusesPage_ShowsAmountsAndDatesThroughConvertersAndStringFormat()
		{
			using var app = new AppSession().Boot();
			app.LogInByPhone();
			Assert.True(app.Shows<MainPage>());

			app.Phone.Do("tap _toCoversButton");

			Assert.True(app.Shows<CoversPage>());
			// The total goes through a converter that groups thousands with a space; the period
			// dates and the balance come from string formats.
			Assert.Equal("20 000.00", app.Find<Label>("_coverAllLabel").Text);
			var screen = app.Phone.Screen();
			Assert.Contains("01.01.2025  -", screen);
			Assert.Contains("31.12.2025", screen);
			Assert.Contains("500.50", screen);
		}
	}
}
