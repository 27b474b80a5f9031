/*
 * Drives a logged-in session through the map, calculator, offers and notifications tabs by sending
 * text commands to the phone. Each step checks the rendered screen text, the URIs the phone was
 * asked to open, or the current page. Between steps the server state is changed through app.State,
 * so a later refresh or tap must show the change. Every test starts from _loggedIn, and
 * _downloadLoyaltyProgramme is the shared way to post a phone notification that a later "open"
 * command can tap.
 */
using System.Text.RegularExpressions;
using drarotor.pawn;
using drarotor.pawn.Dto;
using Xamarin.Forms;
using Xunit;

namespace Drarotor.Tests
{
	/// <summary>The map, the calculators, offers and notifications, and a notification's tap (MainPage's other tabs).</summary>
	public class MainTabsTests
	{
		/// <summary>
		/// Boots a new session and logs in by phone. The test fails at once unless MainPage is
		/// shown, so each test begins with the server data already loaded.
		/// </summary>
		private static AppSession _loggedIn()
		{
			var app = new AppSession().Boot();
			app.LogInByPhone();
			Assert.True(app.Shows<MainPage>());
			return app;
		}

		/// <summary>
		/// Finds a line such as "Pin 3: &lt;code&gt;" on the map screen and returns the pin number.
		/// The code is escaped so its characters match literally. int.Parse throws if the code is
		/// not on screen, which fails the test.
		/// </summary>
		private static int _pin(AppSession app, string code) =>
			int.Parse(Regex.Match(app.Phone.Screen(), @"Pin (\d+): " + Regex.Escape(code)).Groups[1].Value);

		// "Мои бонусы", the rating: CoversPage downloads the loyalty programme and posts "Загрузка завершена"; then back to the profile tab.
		private static void _downloadLoyaltyProgramme(AppSession app)
		{
			app.Phone.Do("tap _profileButton");
			app.Phone.Do("tap _toCoversButton");
			app.TapText("Кредитный рейтинг");
			// Cancel closes CoversPage back to MainPage, and the profile tap then selects the tab
			// again.
			app.Phone.Do("tap _cancelButton");
			app.Phone.Do("tap _profileButton");
		}

		[Fact]
		public void Map_SearchPinSheetAndReviewPage()
		{
			using var app = _loggedIn();
			app.Phone.Do("tap _pawnButton");
			app.Phone.Do("tap 1");

			// The lower-case query still finds the address, so search ignores case, and the next
			// check shows that only one result is listed.
			Assert.Contains("ул. Тверская, д. 12 Москва", app.Phone.Do("type _searchEntry тверская"));
			Assert.DoesNotContain("_pawnCollection 2", app.Phone.Screen());
			// Tapping the single result centres the map on it.
			Assert.Contains("ул. Тверская, д. 12 (centre of the map)", app.Phone.Do("tap _pawnCollection 1"));
			// The pin number is read from the screen rather than fixed, so the test does not
			// depend on the order the pins are drawn.
			var sheet = app.Phone.Do($"pin {_pin(app, "77-01010")}");
			Assert.Contains("Пн. - Вс. 09:00 - 21:00", sheet);
			// \r?\n lets the match hold whichever line ending the screen text uses.
			Assert.Matches(@"Мы принимаем\r?\nImage: PNG 1×1", sheet);

			app.TapText("Оставить отзыв о ломбарде");
			Assert.True(app.Shows<RateLombardPage>());
			// The rate page loads a WebView at the server URL plus /rate/ and the pawnshop code,
			// and its links include the star rating.
			Assert.Contains($"WebView: {app.Url}/rate/77-01010", app.Phone.Screen());
			Assert.Contains("★★★★★", app.Phone.Do("links"));
			app.Phone.Do("tap _cancelButton");
			Assert.IsType<MainPage>(app.Phone.CurrentPage);
		}

		[Fact]
		public void Calculators_ShowTheirPagesAndOpenTheTechPdf()
		{
			using var app = _loggedIn();

			var screen = app.Phone.Do("tap _calculatorButton");
			Assert.Contains("[_jewelryWebView] WebView: https://pawnlender.example/loan-secured-by-jewelry/", screen);
			Assert.DoesNotContain("…", screen);
			// Switching to the tech tab replaces the jewelry WebView rather than adding a second
			// one.
			screen = app.TapText("ТЕХНИКА");
			Assert.Contains("[_techWebView] WebView: https://pawnlender.example/tech/", screen);
			Assert.DoesNotContain("_jewelryWebView", screen);

			// Following the PDF link from inside the WebView makes the phone open it outside the
			// app, and Opened records that.
			app.Phone.Do("link https://pawnlender.example/files/conditions.PDF");
			Assert.Contains("https://pawnlender.example/files/conditions.PDF", app.Phone.Opened);
		}

		[Fact]
		public void OffersAndNotifications_OpenTheirSheetsAndRefreshFromTheServer()
		{
			using var app = _loggedIn();
			Assert.Contains("Скидка 10% на золото", app.Phone.Screen());

			var screen = app.Phone.Do("tap _actionButton");
			Assert.Contains("Займ под залог смартфона", screen);
			Assert.Contains("Иван Иванович, с днём рождения!", screen);
			// Tapping an offer opens its sheet with the full text, and back closes the sheet.
			Assert.Contains("До 31 мая скидка 10% на все изделия из золота", app.TapText("(Image: PNG 1×1) Скидка 10% на золото"));
			app.Phone.Do("back");

			screen = app.TapText("УВЕДОМЛЕНИЯ");
			// Ticket-term notices are listed above the promo notice.
			Assert.True(screen.IndexOf("Срок по билету") < screen.IndexOf("Новая акция"));
			app.TapText("Новая акция");
			// Перейти hands the notification's link to the phone.
			app.TapText("Перейти");
			Assert.Contains("https://pawnshop.example/actions/gold10", app.Phone.Opened);

			// The new action exists only on the server until the pull-to-refresh, and the refresh
			// control is looked up by its text.
			app.State.AddAction(new NotificationModel { Name = "Неделя техники", Comment = "Оценка ноутбуков выше на 10%." });
			app.Phone.Do("back");
			app.Phone.Do($"refresh {app.IdOf("pull to refresh")}");
			// The refreshed offer appears on the offers tab and also on the profile tab, so both
			// tabs read the same refreshed data.
			Assert.Contains("Неделя техники", app.TapText("СПЕЦИАЛЬНЫЕ ПРЕДЛОЖЕНИЯ"));
			Assert.Contains("Неделя техники", app.Phone.Do("tap _profileButton"));
		}

		[Fact]
		public void NotificationTap_ShowsTheNotificationsTabRefreshed_AlsoFromTheBackground()
		{
			using var app = _loggedIn();
			// This posts a phone notification that can be tapped, while the push notification
			// added next exists only on the server.
			_downloadLoyaltyProgramme(app);
			app.State.AddNotification("1000000001", new PushNotification { Caption = "Билет продлён", Message = "Срок продлён на 30 дней." });

			// The phone's tray holds only the download notice. Opening it must bring up the
			// notifications tab already refetched, with the new server entry above the older
			// ticket notice.
			Assert.Equal("1: Загрузка завершена — Программа лояльности.pdf", app.Phone.Do("notifications"));
			var screen = app.Phone.Do("open 1");
			Assert.True(screen.IndexOf("Билет продлён") < screen.IndexOf("Срок по билету"));
			Assert.DoesNotContain("_toTicketButton", screen);

			_downloadLoyaltyProgramme(app);
			// The second round puts the app to sleep first, so the same tap must work when the app
			// comes back from the background.
			app.Phone.Do("sleep");
			screen = app.Phone.Do("open 1");
			Assert.Contains("Билет продлён", screen);
			Assert.DoesNotContain("background", screen);
		}

		[Fact]
		public void MapSearch_MatchesCityAsWellAsAddress()
		{
			using var app = _loggedIn();
			app.Phone.Do("tap _pawnButton");
			app.Phone.Do("tap 1");

			// An upper-case city name matches both addresses by their city, and no third item is
			// listed.
			var screen = app.Phone.Do("type _searchEntry МОСКВА");
			Assert.Contains("пр-т Мира, д. 45 Москва", screen);
			Assert.Contains("ул. Тверская, д. 12 Москва", screen);
			Assert.DoesNotContain("_pawnCollection 3", screen);
			Assert.Contains("[_pawnCollection] (empty)", app.Phone.Do("type _searchEntry Казань"));
			// A blank query restores the full list of at least four pawnshops.
			Assert.Contains("_pawnCollection 4", app.Phone.Do("type _searchEntry  "));
		}

		[Fact]
		public void GotoNotification_ShowsTheNotificationsEvenWhenOffersWereChosen()
		{
			using var app = _loggedIn();
			// The offers tab is chosen before going back to the profile tab, so offers is the last
			// choice when the notification frame is tapped.
			app.Phone.Do("tap _actionButton");
			app.TapText("СПЕЦИАЛЬНЫЕ ПРЕДЛОЖЕНИЯ");
			app.Phone.Do("tap _profileButton");

			// The frame must switch to notifications even though offers was chosen last.
			var screen = app.Phone.Do("tap _notificationFrame");
			Assert.Contains("Срок по билету", screen);
			Assert.DoesNotContain("Займ под залог смартфона", screen);

			app.TapText("СПЕЦИАЛЬНЫЕ ПРЕДЛОЖЕНИЯ");
			((MainPage)app.Phone.CurrentPage).GotoNotification();
			screen = app.Phone.Do("screen");
			Assert.Contains("Срок по билету", screen);
			Assert.DoesNotContain("Займ под залог смартфона", screen);
		}
	}
}
