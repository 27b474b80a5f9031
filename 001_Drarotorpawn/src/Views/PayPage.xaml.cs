/*
 * Shows a payment page from the server in a web view and watches each navigation to detect cancel,
 * success, external links or links meant for a bank app. SetTicket must be called first: it stores
 * the ticket, client and sum, requests a payment, and sets both the page URL and the vendor type
 * that decides how navigations are handled. For the YooMoney vendor, URL fragments cause a Cancel
 * or Success operation to be recorded through _addPartnerPay, and success switches the page to a
 * confirmation view. For other vendors, non-http URLs go to the OS launcher, and a one-second
 * timer races the App's OnSleepFired event to decide whether a bank app actually opened.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace drarotor.pawn
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class PayPage : ContentPage
    {
        /// <summary>
        /// Set once the page is closing so that navigations raised during or after PopModalAsync
        /// are ignored.
        /// </summary>
        bool _isCanceled;
        private const int APP_OPEN_CHECK_TICKS_COUNT = 5;
        /// <summary>
        /// Supplies the OnSleepFired event, which is taken as the sign that the launched bank app
        /// came to the foreground.
        /// </summary>
        private readonly App _app = DependencyService.Get<App>();

        private ViewModels.TicketView _ticket;
        private ViewModels.ClientView _client;
        private decimal _paySum;
        /// <summary>
        /// Chosen by SetTicket from the payment response; it selects which branch of
        /// _webView_Navigating runs.
        /// </summary>
        Dto.PartnerPay.PaymentVendorType _paymentVendorType;

        string _paySuccessUrl = "https://yoomoney.ru/payments/external/success-sandbox";
        /// <summary>
        /// Lowercased here because every comparison is made against e.Url.ToLower().
        /// </summary>
        string _paySuccessUrlProd = "external/success?orderId".ToLower();

        System.Timers.Timer _appOpenCheckTimer;
        int _appOpenCheckTicks;
        /// <summary>
        /// Kept so that a later failed app launch can mark the original navigation as cancelled.
        /// </summary>
        WebNavigatingEventArgs _navigationEvent;

        public PayPage()
        {
            InitializeComponent();
        }

        private async void _webView_Navigating(object sender, WebNavigatingEventArgs e)
        {
            try
            {
                if (_isCanceled)
                {
                    return;
                }
                if (_paymentVendorType == Dto.PartnerPay.PaymentVendorType.YooMoney)
                {
                    // A cancel URL is matched before the success check, and _isCanceled is set
                    // before the await that closes the page.
                    if (e.Url.ToLower().Contains("lombard.drarotor") || e.Url.ToLower().Contains("qualetix"))
                    {
                        await _addPartnerPay(Dto.PartnerPayOperationTypeEnum.Cancel);
                        _isCanceled = true;
                        await Navigation.PopModalAsync();
                    }
                    else if (e.Url.ToLower().Contains("target=blank"))
                    {
                        // Links that should open a new window are stopped in the web view and
                        // opened in the external browser.
                        e.Cancel = true;
                        await Browser.OpenAsync(e.Url, BrowserLaunchMode.External);
                    }
                    // This is a separate check from the branches above, so a URL that matches both
                    // a blank-target link and a success marker is handled by both.
                    if (e.Url.ToLower().Contains(_paySuccessUrl) || e.Url.ToLower().Contains(_paySuccessUrlProd))
                    {
                        await _addPartnerPay(Dto.PartnerPayOperationTypeEnum.Success);
                        _cancelButton.IsVisible = false;
                        _webView.IsVisible = false;
                        _info.IsVisible = false;
                        _successLabel.IsVisible = true;
                        _okButton.IsVisible = true;
                        // After a recorded success, the client's ticket list is reloaded; a false
                        // result only shows a server error, and the success view stays visible.
                        var res = await Services.ClientService.GetTickets();
                        if (!res)
                        {
                            Classes.CommonFunctions.SendServerErrorMessage();
                            return;
                        }
                    }
                }
                else
                {
                    // Clears any earlier "bank not found" message before the new URL is handled.
                    _resetErrorLabel();
                    if (e.Url.ToLower().Contains("lombard.drarotor"))
                    {
                        _isCanceled = true;
                        await Navigation.PopModalAsync();
                    }
                    // Any non-http scheme is taken to be a bank app link, so the web view does not
                    // load it and the OS launcher gets it instead.
                    if (!e.Url.ToLower().StartsWith("http"))
                    {
                        _navigationEvent = e;
                        e.Cancel = true;
                        await _beginHandleAppOpenAsync(e.Url);
                    }
                }
            }
            catch (Exception ex)
            {
                await Classes.CommonFunctions.SendErrorMessageAsync(Navigation, ex);
            }
        }

        private void _handleOnAppOpenComplete()
        {
            // Enabled is false once _abortAppCheckTimer has stopped the timer, so a sleep event
            // after a timeout or failure does not close the page.
            if (_appOpenCheckTimer?.Enabled ?? false)
            {
                _app.OnSleepFired -= _handleOnAppOpenComplete;
                _abortAppCheckTimer();
                Dispatcher.BeginInvokeOnMainThread(async () =>
                {
                    await _handleAppOpenResultAsync(true);
                });
            }
        }
        private async Task _beginHandleAppOpenAsync(string url)
        {
            // The handler is subscribed before the launch so that a sleep caused by the app switch
            // is not missed.
            _app.OnSleepFired += _handleOnAppOpenComplete;
            _appOpenCheckTimer = new System.Timers.Timer(1000);
            // Each tick is dispatched to the main thread, so the tick count is only changed from
            // there.
            _appOpenCheckTimer.Elapsed += (s, e) => Dispatcher.BeginInvokeOnMainThread(() => _handleOnAppOpenCheckElapsed(s, e));
            _appOpenCheckTimer.Start();
            try
            {
                await Launcher.OpenAsync(url);
            }
            catch
            {
                // If the launcher throws, the timeout is not waited for and the failure message is
                // shown at once.
                _abortAppCheckTimer();
                await _handleAppOpenResultAsync(false);
            }
        }
        private void _setBankNotFoundMessage()
        {
            _errorLabel.IsVisible = true;
            _errorLabel.Text = "Приложение банка не найдено на устройстве";
        }
        private void _resetErrorLabel()
        {
            _errorLabel.IsVisible = false;
            _errorLabel.Text = string.Empty;
        }

        private void _handleOnAppOpenCheckElapsed(object sender, System.Timers.ElapsedEventArgs e)
        {
            // The count starts at 0 and rises by one each second, so ticks 1 to 5 raise it to 5
            // and the sixth tick, about six seconds in, reports failure.
            if (_appOpenCheckTicks >= APP_OPEN_CHECK_TICKS_COUNT)
            {
                _abortAppCheckTimer();
                Dispatcher.BeginInvokeOnMainThread(async () =>
                {
                    await _handleAppOpenResultAsync(false);
                });
                return;
            }
            _appOpenCheckTicks++;
        }
        private void _abortAppCheckTimer()
        {
            // Unsubscribing and setting the count back to 0 lets a later launch start with a fresh
            // count.
            _app.OnSleepFired -= _handleOnAppOpenComplete;
            _appOpenCheckTicks = 0;
            _appOpenCheckTimer.Stop();
            _appOpenCheckTimer.Dispose();
        }

        private async Task _handleAppOpenResultAsync(bool isSuccesful)
        {
            if (isSuccesful)
            {
                await Navigation.PopModalAsync();
            }
            else
            {
                if (_navigationEvent != null)
                {
                    _navigationEvent.Cancel = true;
                }
                _setBankNotFoundMessage();
            }
        }

        /// <summary>
        /// Добавление в БД информации об оплате
        /// </summary>
        private async Task<bool> _addPartnerPay(Dto.PartnerPayOperationTypeEnum partnerPayOperationType)
        {
            var shopId = _ticket.RawItem.ShopId;
            var scId = _ticket.RawItem.ScId;
            // Maps the device platform name to Dto.PlatformType without regard to case, and uses
            // Wpf when no name matches.
            var platform = Enum.TryParse( DeviceInfo.Platform.ToString(), true, out Dto.PlatformType platformType) ? platformType : Dto.PlatformType.Wpf;
            return await drarotor.pawn.Services.ClientService.AddPartnerPay(_client.Partner, _client.Phone, partnerPayOperationType, shopId, scId, _ticket.SecNumb, _paySum, platform);
        }

        public async Task<bool> SetTicket(ViewModels.TicketView ticket, ViewModels.ClientView client, decimal paySum, string messageCode, string paymentMethod)
        {
            _ticket = ticket;
            _client = client;
            _paySum = paySum;
            var shopId = _ticket.RawItem.ShopId;
            var scId = _ticket.RawItem.ScId;
            var currency = "RUB";
            var clientPlatform = DeviceInfo.Platform.ToString();
            // Reset so that a reused page handles navigations again.
            _isCanceled = false;
            var paymentResult = await Services.ClientService.CreatePayment(paySum, paymentMethod, currency, shopId, scId, _ticket.SecNumb, messageCode, clientPlatform);
            // Only a non-empty Text counts as success, and Text is used as the page URL; on
            // failure the web view source and vendor type are left as they were.
            var result = !string.IsNullOrEmpty(paymentResult?.Text);
            if (result)
            {
                _paymentVendorType = paymentResult.PaymentVendorType;
                _webView.Source = new UrlWebViewSource() { Url = paymentResult.Text };
            }
            return result;
        }

        private void _webView_Navigated(object sender, WebNavigatedEventArgs e)
        {

        }

        private async void _cancelButton_Clicked(object sender, EventArgs e)
        {
            try
            {
                // The cancel operation is recorded before the page closes; if the call throws, the
                // error is reported and the page stays open.
                await _addPartnerPay(Dto.PartnerPayOperationTypeEnum.Cancel);
                await Navigation.PopModalAsync();
            }
            catch (Exception ex)
            {
                await Classes.CommonFunctions.SendErrorMessageAsync(Navigation, ex);
            }
        }

        private void _closeHint_Clicked(object sender, EventArgs e)
        {
            // Hides only the hint panel; the payment page stays usable.
            _info.IsVisible = false;
        }

        private void _okButton_Clicked(object sender, EventArgs e)
        {
            // Closes the page after the success view has been shown.
            Navigation.PopModalAsync();
        }
    }
}
