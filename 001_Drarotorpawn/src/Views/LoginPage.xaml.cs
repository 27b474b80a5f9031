/*
 * Code-only sign-in page that steps a client through phone entry, a one-time code sent by SMS, and
 * a fallback login with partner code and password. `_setLoginStepType` is the single switch
 * between steps, and it decides which entries and buttons are visible or enabled. Text-change and
 * completion handlers refresh the cached `_phone`, `_partner` and `_passport` fields that the
 * button handlers pass to `ClientService.SendCode` and `ClientService.Auth`. After a code is sent,
 * a self-rescheduling async loop counts down until a resend is allowed. A successful `Auth` with
 * no service error marks the client data initialized and replaces the page through
 * `App.SetMainPage`.
 */
using System;
using System.Threading.Tasks;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using drarotor.pawn.Classes;
using drarotor.pawn.Dto;
using drarotor.pawn.Services;

namespace drarotor.pawn
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class LoginPage : ContentPage
    {
        /// <summary>
        /// When set before construction, the constructor pre-fills the partner and phone entries
        /// and enables the login button.
        /// </summary>
        public static bool _debug;


        /// <summary>
        /// Steps of the sign-in flow. `LoginByPhone` is the start; `SendCode` waits for the SMS
        /// code; the three `LoginByCode` variants show the partner and password panel.
        /// </summary>
        enum LoginStepTypeEnum
        {
            /// <summary>
            /// Only this step enables the phone entry, and entering it clears the phone text.
            /// </summary>
            LoginByPhone,
            LoginByCode,
            /// <summary>
            /// Entered when `SendCode` returns false; also shows `_clientNotFoundInfo`, and the
            /// phone entry is hidden.
            /// </summary>
            LoginByCodePhoneNotFound,
            /// <summary>
            /// Entered when the service reports `NeedFillPartnerCode` after a code request.
            /// </summary>
            LoginByCodeSeveralPhones,
            SendCode
        }

        /// <summary>
        /// Normalized values cached by the update methods. The click handlers send these cached
        /// values, not the live entry text.
        /// </summary>
        private string _partner;
        private string _phone;
        private string _passport;
        private bool _enterPassportData;
        /// <summary>
        /// Read by `_enableLogin`, `_updateLoginButtonEnabled` and the login call, so it must be
        /// assigned before they run.
        /// </summary>
        private LoginStepTypeEnum _loginStepType;

        /// <summary>
        /// Sets the step field first, so the helpers called below see the new step.
        /// `EnterPassportData` is assigned before `_showSmsCodeInfo` because that method reads it
        /// for cancel, login and next visibility. Example: for `SendCode`, passport data is false
        /// and the SMS info is shown, so the next button is hidden and the login button is visible.
        /// </summary>
        private void _setLoginStepType(LoginStepTypeEnum value)
        {
            _loginStepType = value;
            _errorLabel.IsVisible = false;
            _errorSpan.Text = "";
            EnterPassportData = value == LoginStepTypeEnum.LoginByCode || value == LoginStepTypeEnum.LoginByCodePhoneNotFound || value == LoginStepTypeEnum.LoginByCodeSeveralPhones;
            _showSmsCodeInfo(value == LoginStepTypeEnum.SendCode);
            _clientNotFoundInfo.IsVisible = value == LoginStepTypeEnum.LoginByCodePhoneNotFound;
            _phoneLabel.IsVisible = value == LoginStepTypeEnum.LoginByPhone || value == LoginStepTypeEnum.LoginByCodeSeveralPhones || value == LoginStepTypeEnum.LoginByCode;
            _phoneEntry.IsVisible = value == LoginStepTypeEnum.LoginByPhone || value == LoginStepTypeEnum.LoginByCodeSeveralPhones || value == LoginStepTypeEnum.LoginByCode;
            _phoneEntry.IsEnabled = value == LoginStepTypeEnum.LoginByPhone;
            switch(value)
            {
                case LoginStepTypeEnum.LoginByPhone:
                    _phoneEntry.Text = "";
                    break;
                case LoginStepTypeEnum.LoginByCode:
                case LoginStepTypeEnum.LoginByCodePhoneNotFound:
                case LoginStepTypeEnum.LoginByCodeSeveralPhones:
                    // Re-enables the entries disabled by `_nextButton_Clicked`, and turns the
                    // partner entry back on after `_showSmsCodeInfo` switched it off.
                    _enableLogin(true);
                    break;
                case LoginStepTypeEnum.SendCode:
                    _codeEntry.Text = "";
                    _codeEntry.Focus();
                    _setCheckCodeText("Проверочный код: " + ClientService.Data.ClientAuthorizationCodeInfo.TempCode);
                    break;
            }
            // Runs last, so the login button reflects the step, visibility and entry state set
            // above.
            _updateLoginButtonEnabled();
        }

        /// <summary>
        /// Setting this property shows or hides the partner/password panel and the cancel button.
        /// It always clears both entries, even when the value does not change.
        /// </summary>
        bool EnterPassportData
        {
            get => _enterPassportData;
            set
            {
                _enterPassportData = value;
                _slCode.IsVisible = _enterPassportData;
                _cancelButton.IsVisible = _enterPassportData;
                _partnerEntry.Text = "";
                _passportCodeEntry.Text = "";
                if (_enterPassportData)
                {
                    _partnerEntry.Focus();
                }
            }
        }

        /// <summary>
        /// Toggles the SMS-code controls. The non-short-circuit `|` on bools gives the same result
        /// as `||` here. The resend button and its countdown are always hidden; `_startTimer` shows
        /// the countdown afterwards.
        /// </summary>
        private void _showSmsCodeInfo(bool value)
        {
            _codeEntry.IsVisible = value;
            _codeText.IsVisible = value;
            _cancelButton.IsVisible = _enterPassportData | value;
            // Login is visible either in the passport panel or in the code step, so it is hidden
            // only in `LoginByPhone`.
            _loginButton.IsVisible = EnterPassportData | value;
            _loginPassportButton.IsVisible = value;
            _sendCodeErrorLabel.IsVisible = false;
            _setCheckCodeVisible(value);
            _partnerEntry.IsEnabled = !value;
            _nextButton.IsVisible = !EnterPassportData && !value;
            _sendCodeButton.IsVisible = false;
            _sendCodeTimer.IsVisible = false;
        }

        /// <summary>
        /// Exact lengths for partner code and normalized phone, and the inclusive password range 5
        /// to 10.
        /// </summary>
        private const int _partnerCodeLength = 10;
        private const int _partnerPhoneLength = 10;
        private const int _passportCodeMinLength = 5;
        private const int _passportCodeMaxLength = 10;
        private const string _partnerCodeLabel = "Логин";
        private const string _partnerPhoneLabel = "Номер телефона";
        private const string _partnerPassportLabel = "Пароль";

        /// <summary>
        /// Disabling turns next off outright. Enabling does not force it on: next is recomputed
        /// from the phone length. The phone entry stays disabled outside `LoginByPhone` even when
        /// enabling.
        /// </summary>
        private void _enableLogin(bool enable)
        {
            if (enable)
            {
                _updateNextButtonEnabled();
            }
            else
            {
                _nextButton.IsEnabled = enable;
            }
            _partnerEntry.IsEnabled = enable;
            _passportCodeEntry.IsEnabled = enable;
            _phoneEntry.IsEnabled = enable && _loginStepType == LoginStepTypeEnum.LoginByPhone;
        }

        public LoginPage()
        {
            InitializeComponent();
            BindingContext = ClientService.Data;

            // Cached so the unfocus handlers can restore a label colour after showing it in red.
            _textControlColor = (Color)Application.Current.Resources["_controlTextColor"];

            _setLoginStepType(LoginStepTypeEnum.LoginByPhone);

            if (_debug)
            {
                _partnerEntry.Text = "1000000000";
                _phoneEntry.Text = "+7(900)0000000";
                _loginButton.IsEnabled = true;
            }
        }

        /// <summary>
        /// The verification code is only written into `_code` when `Config.IsRelease()` returns
        /// false.
        /// </summary>
        private void _setCheckCodeText(string value)
        {
            if (!Config.IsRelease())
            {
                _code.Text = value;
            }
        }

        private void _setCheckCodeVisible(bool value)
        {
            // The `&` with `!IsRelease()` keeps `_code` hidden whenever `Config.IsRelease()`
            // returns true, whatever the step asks for.
            _code.IsVisible = !Config.IsRelease() & value;
        }

        private void _updateNextButtonEnabled()
        {
            // Also refreshes the cached `_phone` used by the next click. It needs exactly 10
            // characters after normalization; empty or null text disables next.
            _phone = _phoneEntry.Text?.GetNormalizePhone();
            if (!string.IsNullOrEmpty(_phone) && _phone.Length == _partnerPhoneLength)
            {
                _nextButton.IsEnabled = true;
            }
            else
            {
                _nextButton.IsEnabled = false;
            }
        }

        /// <summary>
        /// Besides setting the button state, this refreshes the cached `_phone`, `_partner` and
        /// `_passport` fields.
        /// </summary>
        private void _updateLoginButtonEnabled()
        {
            _phone = _phoneEntry.Text?.GetNormalizePhone();
            if (_loginStepType == LoginStepTypeEnum.SendCode)
            {
                // Only the last four digits are shown. They are parsed as a number and laid out
                // with the two `00` placeholders, and the other characters are copied literally.
                // Example: "0034" parses to 34 and yields `+7(XXX)XXX-00-34`.
                string phone = Int64.Parse(_phone.Substring(_phone.Length - 4, 4)).ToString("+7(XXX)XXX-00-00");
                _codeText.Text = $"На телефон {phone} отправлено СМС с кодом";
                _loginButton.IsEnabled = true;
            }
            else
            {
                _partner = _partnerEntry.Text?.GetNormalizePartner();
                _passport = _passportCodeEntry.Text;
                // Outside the code step a 10-character phone is required. With the passport panel,
                // a 10-character partner code and a 5 to 10 character password are also required.
                // Example: a 4-character password disables login.
                if (!string.IsNullOrEmpty(_phone) && _phone.Length == _partnerPhoneLength)
                {
                    if (EnterPassportData)
                    {
                        if (!string.IsNullOrEmpty(_partner) && _partner.Length == _partnerCodeLength
                        && !string.IsNullOrEmpty(_passport) && _passport.Length >= _passportCodeMinLength
                            && _passport.Length <= _passportCodeMaxLength)
                        {
                            _loginButton.IsEnabled = true;
                        }
                        else
                        {
                            _loginButton.IsEnabled = false;
                        }
                    }
                    else
                    {
                        _loginButton.IsEnabled = true;
                    }
                }
                else
                {
                    _loginButton.IsEnabled = false;
                }
            }
        }

        private void _zClickControl_TappedOrClickEvent(object sender, EventArgs e)
        {
            _bottomControl.Show();
        }

        private void _swipeGestureRecognizer_Swiped(object sender, SwipedEventArgs e)
        {
            _bottomControl.Hide();
        }

        /// <summary>
        /// Requests a code for the cached partner and phone. The third argument is true when no
        /// passport data is being entered. A false result means the phone was not found. A true
        /// result is then checked for a service error, then for a partner-code demand, and
        /// otherwise moves to the code step.
        /// </summary>
        private async void _nextButton_Clicked(object sender, EventArgs e)
        {
            try
            {
                _loader.IsRunning = true;
                _enableLogin(false);
                // All inputs are disabled while the request runs; each branch below re-enables
                // what its next step needs.
                if (await ClientService.SendCode(_partner, _phone, !EnterPassportData))
                {
                    if (ClientService.Data.ClientAuthorizationCodeInfo.IsServiceError)
                    {
                        _errorSpan.Text = $"{ClientService.Data.ClientAuthorizationCodeInfo.Message ?? "Неизвестная ошибка"}";
                        _errorLabel.IsVisible = true;
                        _enableLogin(true);
                    }
                    else
                    {

                        if (ClientService.Data.ClientAuthorizationCodeInfo.NeedFillPartnerCode)
                        {
                            _setLoginStepType(LoginStepTypeEnum.LoginByCodeSeveralPhones);
                        }
                        else
                        {
                            _setLoginStepType(LoginStepTypeEnum.SendCode);
                            // The short delay lets the step's layout settle before the countdown
                            // starts; the code entry was focused in `_setLoginStepType`.
                            await Task.Delay(100);
                            _startTimer();
                        }

                    }
                }
                else
                {
                    _setLoginStepType(LoginStepTypeEnum.LoginByCodePhoneNotFound);
                }
                _loader.IsRunning = false;

            }
            catch (Exception ex)
            {
                _loader.IsRunning = false;
                _enableLogin(true);
                await CommonFunctions.SendErrorMessageAsync(null, ex);
                return;
            }

        }

        /// <summary>
        /// Resend from the code step. It disables the step's controls during the call and restores
        /// them on every path. The countdown is restarted even when the service says the resend
        /// must wait.
        /// </summary>
        private async void _sendCodeButton_Clicked(object sender, EventArgs e)
        {
            try
            {
                _loader.IsRunning = true;
                _sendCodeButton.IsEnabled = false;
                _codeEntry.IsEnabled = false;
                _cancelButton.IsEnabled = false;
                _loginPassportButton.IsEnabled = false;
                _sendCodeErrorLabel.IsVisible = false;

                if (await ClientService.SendCode(_partner, _phone, !EnterPassportData))
                {
                    _setCheckCodeText("Проверочный код: " + ClientService.Data.ClientAuthorizationCodeInfo.TempCode);
                    if (ClientService.Data.ClientAuthorizationCodeInfo.NeedSendMessage)
                    {
                        _sendCodeErrorLabel.IsVisible = true;
                        // The wait is the code lifetime minus the seconds the service reports
                        // since the last send, clamped at zero. Example: with a 180-second
                        // lifetime and 55 seconds reported, 125 seconds remain and the label shows
                        // 02:05.
                        int remainSecond = (int)CommonConfig.PartnerAuthorizationCodeLifeTime.TotalSeconds - ClientService.Data.ClientAuthorizationCodeInfo.SecondsFromCodeSent;
                        remainSecond = Math.Max(remainSecond, 0);
                        // Only `Minute` and `Second` of the base date are printed, so the label
                        // shows minutes and seconds only.
                        var timeToAuth = new DateTime(2000, 1, 1).AddSeconds(remainSecond > 0 ? remainSecond : 0);
                        _sendCodeErrorLabel.Text = $"Отправить код можно через {timeToAuth.Minute.ToString("00")}:{timeToAuth.Second.ToString("00")}";
                    }
                    _startTimer();
                }
                else
                {
                    _errorLabel.IsVisible = true;
                    _errorSpan.Text = "Код не отправлен";
                }
                _sendCodeButton.IsEnabled = true;
                _codeEntry.IsEnabled = true;
                _cancelButton.IsEnabled = true;
                _loginPassportButton.IsEnabled = true;

                _loader.IsRunning = false;

            }
            catch (Exception ex)
            {
                _sendCodeButton.IsEnabled = true;
                _codeEntry.IsEnabled = true;
                _cancelButton.IsEnabled = true;
                _loginPassportButton.IsEnabled = true;
                _loader.IsRunning = false;
                await CommonFunctions.SendErrorMessageAsync(null, ex);
            }
        }

        /// <summary>
        /// Stops the countdown without showing the resend button and returns to phone entry, which
        /// clears the phone text.
        /// </summary>
        private void _cancelButton_Clicked(object sender, EventArgs e)
        {
            _stopTimer(false);
            _setLoginStepType(LoginStepTypeEnum.LoginByPhone);
        }

        /// <summary>
        /// Sends phone, SMS code and password to `Auth`. The last flag is false only in
        /// `LoginByCode` and `LoginByCodeSeveralPhones`. A true result can still carry a service
        /// error, which is shown in place of signing in.
        /// </summary>
        private async void _loginButton_Clicked(object sender, EventArgs e)
        {
            try
            {
                _loader.IsRunning = true;
                _loginButton.IsEnabled = false;
                _cancelButton.IsEnabled = false;
                _loginPassportButton.IsEnabled = false;
                _codeEntry.IsEnabled = false;
                if (await ClientService.Auth(_partner, _phone, _codeEntry.Text, _passportCodeEntry.Text,
                                             !_enterPassportData,
                                             _loginStepType != LoginStepTypeEnum.LoginByCode
                                             && _loginStepType != LoginStepTypeEnum.LoginByCodeSeveralPhones))
                {
                    // Unlike the code-request handlers, this tolerates a null
                    // `ClientAuthorizationCodeInfo` and treats it as no error.
                    if (ClientService.Data.ClientAuthorizationCodeInfo?.IsServiceError ?? false)
                    {
                        _errorSpan.Text = $"{ClientService.Data.ClientAuthorizationCodeInfo.Message ?? "Неизвестная ошибка"}";
                        _errorLabel.IsVisible = true;
                        _codeEntry.IsEnabled = true;
                    }
                    else
                    {
                        // On success the countdown is stopped before the page is replaced. The
                        // early return skips re-enabling controls on a page that is no longer
                        // shown.
                        ClientService.Data.IsInitialized = true;
                        _stopTimer(false);
                        (Application.Current as App).SetMainPage(true);
                        return;
                    }
                }
                else
                {
                    _errorLabel.IsVisible = true;
                    _errorSpan.Text = EnterPassportData ? "Данные не совпадают" : "Код не верен!";
                    _codeEntry.IsEnabled = true;
                }
                _cancelButton.IsEnabled = true;
                _loginPassportButton.IsEnabled = true;
                _loginButton.IsEnabled = true;
                _codeEntry.IsEnabled = true;
                _loader.IsRunning = false;

            }
            catch (Exception ex)
            {
                _cancelButton.IsEnabled = true;
                _loginPassportButton.IsEnabled = true;
                _loginButton.IsEnabled = true;
                _codeEntry.IsEnabled = true;
                _loader.IsRunning = false;
                await CommonFunctions.SendErrorMessageAsync(null, ex);
            }
        }

        /// <summary>
        /// Leaves the code step for the partner/password panel. `LoginByCode` keeps the phone
        /// visible but not editable.
        /// </summary>
        private void _loginPassportButton_Clicked(object sender, EventArgs e)
        {
            _stopTimer(false);
            _setLoginStepType(LoginStepTypeEnum.LoginByCode);
        }

        /// <summary>
        /// Returning true consumes the back press so it only closes the bottom panel; otherwise
        /// default back handling applies.
        /// </summary>
        protected override bool OnBackButtonPressed()
        {
            if (_bottomControl.IsVisible)
            {
                _bottomControl.Hide();
                return true;
            }
            else
            {
                return false;
            }
        }
        /// <summary>
        /// Phone typing only affects the next button; the login button is refreshed by the passport
        /// handler and on completion.
        /// </summary>
        private void _entry_TextChanged(object sender, TextChangedEventArgs e)
        {
            _updateNextButtonEnabled();
        }
        private void _passport_entry_TextChanged(object sender, TextChangedEventArgs e)
        {
            _updateLoginButtonEnabled();
        }
        private void _codeEntry_TextChanged(object sender, TextChangedEventArgs e)
        {
        }

        private void _contentPage_Appearing(object sender, EventArgs e)
        {
            _phoneEntry.Focus();
        }

        private void _partnerEntry_Completed(object sender, EventArgs e)
        {
            _updateLoginButtonEnabled();
            _passportCodeEntry.Focus();
        }

        /// <summary>
        /// In the passport panel, focus moves on to the partner entry. Otherwise the next-click
        /// handler is invoked directly.
        /// </summary>
        private void _phoneEntry_Completed(object sender, EventArgs e)
        {
            _updateNextButtonEnabled();
            if (EnterPassportData)
            {
                _partnerEntry.Focus();
            }
            else
            {
                _nextButton_Clicked(_nextButton, e);
            }
        }

        /// <summary>
        /// Auto-submits only when the refreshed validation enables the login button.
        /// </summary>
        private void _passportCodeEntry_Completed(object sender, EventArgs e)
        {
            _updateLoginButtonEnabled();
            if (_loginButton.IsEnabled)
            {
                _loginButton_Clicked(_loginButton, e);
            }
        }

        private void _codeEntry_Completed(object sender, EventArgs e)
        {
            if (_loginButton.IsEnabled)
            {
                _loginButton_Clicked(_loginButton, e);
            }
        }

        /// <summary>
        /// Uses the cached `_partner` from the last `_updateLoginButtonEnabled` call, not the
        /// current entry text. The label turns red only while the passport panel is shown.
        /// </summary>
        private void _partnerEntry_Unfocused(object sender, FocusEventArgs e)
        {
            if (EnterPassportData)
            {
                if (_partner == null || _partner.Length < _partnerCodeLength)
                {
                    _partnerLabel.TextColor = Color.Red;
                    _partnerLabel.Text = $"{_partnerCodeLabel} (укажите 10 цифр кода)";
                }
                else
                {
                    _partnerLabel.TextColor = _textControlColor;
                    _partnerLabel.Text = _partnerCodeLabel;
                }
            }
            else
            {
                _partnerLabel.TextColor = _textControlColor;
                _partnerLabel.Text = _partnerCodeLabel;
            }
        }

        /// <summary>
        /// Checks the cached `_phone` refreshed on text change; null or fewer than 10 characters
        /// marks the label red.
        /// </summary>
        private void _phoneEntry_Unfocused(object sender, FocusEventArgs e)
        {
            if (_phone == null || _phone.Length < _partnerPhoneLength)
            {
                _phoneLabel.TextColor = Color.Red;
                _phoneLabel.Text = $"{_partnerPhoneLabel} (укажите 10 цифр номера телефона)";
            }
            else
            {
                _phoneLabel.TextColor = _textControlColor;
                _phoneLabel.Text = _partnerPhoneLabel;
            }
        }

        /// <summary>
        /// Validates the cached password against the inclusive 5 to 10 range and shows the
        /// requirement in red otherwise.
        /// </summary>
        private void _passportCodeEntry_Unfocused(object sender, FocusEventArgs e)
        {
            if (_passport == null || (_passport.Length < _passportCodeMinLength || _passport.Length > _passportCodeMaxLength))
            {
                _passportCodeLabel.TextColor = Color.Red;
                _passportCodeLabel.Text = $"{_partnerPassportLabel} (укажите от 5 до 10 символов номера паспорта без пробела)";
            }
            else
            {
                _passportCodeLabel.TextColor = _textControlColor;
                _passportCodeLabel.Text = _partnerPassportLabel;
            }
        }

        private void _codeEntry_Unfocused(object sender, FocusEventArgs e)
        {
        }
        /// <summary>
        /// Cooperative stop flag for the countdown loop, read once per tick.
        /// </summary>
        private bool _stopAuthTimer;
        private Color _textControlColor;
        /// <summary>
        /// Start of the current countdown. The loop compares it with its own copy, so restarting
        /// the timer ends an older loop.
        /// </summary>
        private DateTime? _timerStartDateTime;
        /// <summary>
        /// `timeOver` decides whether the resend button appears; cancelling or logging in passes
        /// false so it stays hidden.
        /// </summary>
        private void _stopTimer(bool timeOver)
        {
            _stopAuthTimer = true;
            _timerStartDateTime = null;
            _sendCodeButton.IsVisible = timeOver;
            _sendCodeTimer.IsVisible = false;
            _sendCodeTimer.Text = "";
        }

        /// <summary>
        /// Clears the stop flag and records a new start time before launching the loop. Any loop
        /// already running sees a different start time and exits on its next tick.
        /// </summary>
        private void _startTimer()
        {
            _stopAuthTimer = false;
            _timerStartDateTime = DateTime.Now;
            _sendCodeButton.IsVisible = false;
            _sendCodeTimer.IsVisible = true;
            _codeTimeSendRefreshTimer();
        }
        /// <summary>
        /// Whole seconds since `_startTimer`, or 0 when no timer is running. A negative span, such
        /// as after the clock moves back, is clamped to 0.
        /// </summary>
        private int _getElapsedSeconds()
        {
            int result = 0;
            if (_timerStartDateTime.HasValue)
            {
                result = (int)(DateTime.Now - (DateTime)_timerStartDateTime).TotalSeconds;
            }
            return result <= 0 ? 0 : result;
        }
        /// <summary>
        /// Ticks about once a second. It subtracts both local elapsed time and the service-reported
        /// age of the code from the lifetime. When the result reaches zero it stops the timer,
        /// showing the resend button, and marks the code expired.
        /// </summary>
        private async void _codeTimeSendRefreshTimer()
        {

            // Captured once, so this loop ends when `_startTimer` or `_stopTimer` changes the
            // shared field.
            var timerStartDateTime = _timerStartDateTime;
            try
            {
                while (!_stopAuthTimer && timerStartDateTime == _timerStartDateTime)
                {
                    int remainSecond = (int)CommonConfig.PartnerAuthorizationCodeLifeTime.TotalSeconds -
                                              (_getElapsedSeconds() + (ClientService.Data?.ClientAuthorizationCodeInfo?.SecondsFromCodeSent ?? 0));
                    var timeToAuth = new DateTime(2000, 1, 1).AddSeconds(remainSecond > 0 ? remainSecond : 0);
                    _sendCodeTimer.Text = $"отправить ещё раз через: {timeToAuth.Minute.ToString("00")}:{timeToAuth.Second.ToString("00")}";

                    // Rewritten every tick, so in builds where the code is shown, a resent code
                    // appears without further action.
                    _setCheckCodeText("Проверочный код: " + ClientService.Data.ClientAuthorizationCodeInfo.TempCode);
                    if (remainSecond <= 0)
                    {
                        _stopTimer(true);
                        _setCheckCodeText("Проверочный код: просрочен");
                    }
                    // The wait comes after the expiry check, so the loop exits on its next check
                    // once `_stopTimer` has set the flag.
                    await Task.Delay(1000);
                }
            }
            catch (Exception ex)
            {
                await CommonFunctions.SendErrorMessageAsync(null, ex);
                return;
            }
        }
    }
}
