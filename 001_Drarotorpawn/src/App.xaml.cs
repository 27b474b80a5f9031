/*
 * Sets up the application root and picks which page the user sees. The constructor shows a loading
 * page, hooks notification clicks, registers the app as a dependency singleton, and subscribes to
 * show and hide messages from three pages to switch the Android keyboard mode. OnStart initializes
 * the client service and loads client data, then SetMainPage picks the first real page. The checks
 * run in order: server closed, update required, missing token, and otherwise the main page inside
 * a navigation stack. OnResume checks again whether the server allows work and leaves the
 * closed-server page once it does, and Dispose unhooks the notification handler.
 */
using System;
using System.Diagnostics;
using System.Threading.Tasks;

using Xamarin.Forms;
using Xamarin.Forms.PlatformConfiguration.AndroidSpecific;
using Application = Xamarin.Forms.Application;

using drarotor.pawn.Classes;
using drarotor.pawn.Dto;
using drarotor.pawn.Services;


namespace drarotor.pawn
{
    [DebuggerDisplay("{GetType().FullName} [{GetHashCode()}]")]
    public partial class App: Application, IDisposable
    {
        #region ПЕРЕМЕННЫЕ (DEFINITION)
        /// <summary>Выполняется при Sleep</summary>
        public event Action OnSleepFired;
        #endregion


        #region DEFAULT
        public App()
        {
            InitializeComponent();
            // LoadPage stays visible until OnStart finishes its async setup and calls SetMainPage.
            MainPage = new LoadPage();

            // Dispose removes this same handler from the device service.
            DependencyService.
                Get<IDeviceService>().
                NotificationClicked += App_NotificationClicked;

            // Registers this instance so other code can get it through DependencyService.
            DependencyService.RegisterSingleton(this);

            // Each Show message switches to Resize so the page shrinks above the keyboard, and the
            // matching Hide message restores Pan; the pairs come from ChatraPage, LoanPageTemp and
            // ProfileView.
            MessagingCenter.Subscribe<ChatraPage, string>(this, Config.ChatraPageShowMessage, (sender, message) =>
            {
                _setWindowSoftInputModeAdjust(WindowSoftInputModeAdjust.Resize);
            });

            MessagingCenter.Subscribe<ChatraPage, string>(this, Config.ChatraPageHideMessage, (sender, message) =>
            {
                _setWindowSoftInputModeAdjust(WindowSoftInputModeAdjust.Pan);
            });

            MessagingCenter.Subscribe<LoanPageTemp, string>(this, Config.LoanShowMessage, (sender, message) =>
            {
                _setWindowSoftInputModeAdjust(WindowSoftInputModeAdjust.Resize);
            });

            MessagingCenter.Subscribe<LoanPageTemp, string>(this, Config.LoanHideMessage, (sender, message) =>
            {
                _setWindowSoftInputModeAdjust(WindowSoftInputModeAdjust.Pan);
            });

            MessagingCenter.Subscribe<ProfileView, string>(this, Config.DeleteUserShowMessage, (sender, message) =>
            {
                _setWindowSoftInputModeAdjust(WindowSoftInputModeAdjust.Resize);
            });

            MessagingCenter.Subscribe<ProfileView, string>(this, Config.DeleteUserHideMessage, (sender, message) =>
            {
                _setWindowSoftInputModeAdjust(WindowSoftInputModeAdjust.Pan);
            });

            // Both colors are cached in static properties, and the cast fails if a resource value
            // is not a Color.
            ActiveColor = (Color)Resources["_activeColor"];
            TextColor = (Color)Resources["_textColor"];
        }
        #endregion


        #region МЕТОДЫ (METHODS)
        /// <summary>
        /// Задает значение "Изменения размера" для клавиатуры
        /// </summary>
        /// <param name="value">Значение</param>
        private void _setWindowSoftInputModeAdjust(WindowSoftInputModeAdjust value)
        {
            // The keyboard setting exists only on Android, so on other platforms the call is
            // skipped and the behaviour stays unchanged.
            if (Device.RuntimePlatform == Device.Android)
            {
                global::Xamarin.Forms.PlatformConfiguration.AndroidSpecific.Application.SetWindowSoftInputModeAdjust(this, value);
            }
        }

        /// <summary>
        /// Being an async void event handler, it catches and reports its own exceptions so none
        /// escape to the caller.
        /// </summary>
        private async void App_NotificationClicked(object sender, EventArgs e)
        {
            try
            {
                // A click is handled only when the root is a NavigationPage, so on the login,
                // update or closed-server pages it does nothing.
                if (Application.Current != null && Application.Current.MainPage is NavigationPage)
                {
                    NavigationPage navigationPage = Application.Current.MainPage as NavigationPage;
                    MainPage mainPage = navigationPage?.CurrentPage as MainPage;

                    // Navigation goes to the UI thread, but the action refresh below runs even
                    // when the current page is not MainPage.
                    if (mainPage != null)
                    {
                        Device.BeginInvokeOnMainThread(() =>
                        {
                            mainPage.GotoNotification();
                        });
                    }

                    // A false result from GetActions is reported as a server error rather than
                    // thrown.
                    if (!await ClientService.GetActions())
                        CommonFunctions.SendServerErrorMessage();
                }
            }
            catch (Exception ex)
            {
                await CommonFunctions.SendErrorMessageAsync(null, ex);
            }
        }

        public static void SetPushToken(string token)
        {
            ClientService.SetPushToken(token);
        }

        /// <summary>
        /// Назначает основную страницу приложения
        /// </summary>
        public async Task SetMainPageAsync(bool isLogin = false)
        {
            // After a login the allowed-work check is skipped.
            if (!isLogin)
            {
                AppCheckAllowedWork allowedWork = await _checkAllowedWork();
                // A null response or a null CanWork counts as allowed through
                // GetValueOrDefault(true), so only an explicit false shows ServerClosePage.
                if (!(allowedWork?.CanWork).GetValueOrDefault(true))
                {
                    MainPage = new ServerClosePage(allowedWork.Message);
                    return;
                }
            }

            // Order matters here: a required update wins, so a user with no token who needs an
            // update gets UpdatePage, not LoginPage.
            if (await _checkVersion())
                MainPage = new UpdatePage();
            else if (!(ClientService.Data.Token.HasValue))
                MainPage = new LoginPage();
            else
                MainPage = new NavigationPage(new MainPage())
                {
                    BarTextColor = Color.White
                };
        }

        /// <summary>
        /// Назначает основную страницу приложения
        /// </summary>
        public async void SetMainPage(bool isLogin = false)
        {
            try
            {
                // Wraps the async version for callers that cannot await it, and reports any
                // exception instead of letting it escape.
                await SetMainPageAsync(isLogin);
            }
            catch (Exception ex)
            {
                await CommonFunctions.SendErrorMessageAsync(null, ex);
            }
        }
        #endregion


        #region ДЕЙСТВИЯ ПРИЛОЖЕНИЯ (OVERRIDE)
        protected override async void OnStart()
        {
            try
            {
                // When Initialize returns false, client loading is skipped but SetMainPage still
                // runs and picks a page from whatever Data holds.
                if (await ClientService.Initialize())
                {
                    CurrentData cd = ClientService.Data;
                    cd.IsInitialized = await ClientService.GetClient();
                    // If the client could not be loaded, Exit is awaited before a page is chosen.
                    if (!ClientService.Data.IsInitialized)
                        await ClientService.Exit();
                }
                SetMainPage();
            }
            catch (Exception ex)
            {
                await CommonFunctions.SendErrorMessageAsync(null, ex);
            }
        }

        protected override void OnSleep()
        {
            // Subscribers run synchronously before the base handler.
            if (OnSleepFired != null)
                OnSleepFired();

            base.OnSleep();
        }

        protected override async void OnResume()
        {
            try
            {
                AppCheckAllowedWork allowedWork = await _checkAllowedWork();
                // Comparing with false means a null response or a null CanWork is treated as
                // allowed, as in SetMainPageAsync.
                if (allowedWork?.CanWork == false)
                {
                    MainPage = new ServerClosePage(allowedWork.Message);
                    return;
                }

                // Once work is allowed again, the closed-server page is replaced by the login or
                // main page without a version check, and any other page is left as it is.
                if (App.Current.MainPage is ServerClosePage)
                {
                    if (!(ClientService.Data.Token.HasValue))
                        MainPage = new LoginPage();
                    else
                        MainPage = new NavigationPage(new MainPage())
                        {
                            BarTextColor = Color.White
                        };
                    return;
                }
            }
            catch (Exception ex)
            {
                await CommonFunctions.SendErrorMessageAsync(null, ex);
            }
        }
        #endregion


        #region ШТАТНЫЕ МЕТОДЫ (INTERFACE)
        /// <summary>
        /// Проверяет версию приложения
        /// </summary>
        private async Task<bool> _checkVersion() =>
            await ClientService.IsUpdateRequired();

        /// <summary>
        /// Returns the service's answer on whether the server accepts work, along with the message
        /// shown on the closed-server page.
        /// </summary>
        private async Task<AppCheckAllowedWork> _checkAllowedWork() =>
            await ClientService.CheckAllowedWork();

        public void Dispose()
        {
            DependencyService.
                Get<IDeviceService>().
                NotificationClicked -= App_NotificationClicked;
        }
        #endregion


        #region STATIC
        /// <summary>
        /// Filled from the _activeColor and _textColor resources in the constructor and holds the
        /// default Color until then.
        /// </summary>
        public static Color ActiveColor { get; private set; }
        public static Color TextColor { get; private set; }
        #endregion
    }
}
