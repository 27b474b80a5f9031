/*
 * Drives a two-step modal for giving bonuses to another client by phone. Step one validates the
 * phone and sends an Info request. A non-null SapInfo then switches the view to step two, where
 * the amount is validated, shown back for an explicit confirmation toggle, and only after that
 * sent with a Give action. Setters notify the computed labels and visibility flags that read them,
 * and FocusToAction lets the page move input focus. CancelCommand both closes the modal and steps
 * back from step two, and the _isClosed flag stops error popups once closing has begun.
 */
using System;
using System.Text;
using System.Threading.Tasks;
using System.Windows.Input;
using Xamarin.CommunityToolkit.ObjectModel;
using Xamarin.Forms;
using drarotor.pawn.Classes;
using drarotor.pawn.Dto.BonusGiftProcess;
using drarotor.pawn.Infrastructure;
using drarotor.pawn.Services;
using Drarotor.Pawn.Common;
using Command = Xamarin.Forms.Command;

namespace drarotor.pawn.ViewModels
{
    public class GivingBonusesPageViewModel : PropertyChangedImpl
    {
        /// <summary>
        /// May be null; closing with refresh then just skips the bonus reload.
        /// </summary>
        readonly IBonusesUpdateSupport _root;
        /// <summary>
        /// Set once the modal starts closing, so failures in commands that are still running stop
        /// showing error popups.
        /// </summary>
        bool _isClosed;
        bool _isLoading;
        string _errorMessage;
        bool _phoneError;
        string _phone;
        AsyncCommand _initializeCommand;
        AsyncCommand<string> _cancelCommand;
        bool _isNextButtonEnabled;
        ICommand _nextCommand;
        ICommand _phoneTextChangedCommand;
        ICommand _phoneCompletedCommand;
        ICommand _phoneUnfocusedCommand;
        /// <summary>
        /// Result of the last Info request or failed Give request; its being non-null is what puts
        /// the page on step two.
        /// </summary>
        BonusGiftProcessResultDto _sapInfo;
        bool _bonusAmountError;
        string _bonusAmount;
        ICommand _bonusAmountChangedCommand;
        ICommand _bonusAmountCompletedCommand;
        ICommand _bonusAmountUnfocusedCommand;
        string _comment;
        /// <summary>
        /// Amount waiting for the confirmation toggle; while null, the next give press only asks
        /// for confirmation instead of sending.
        /// </summary>
        long? _bonusAmountForConfirm;
        bool _blinkBonusAmountForConfirm;
        bool _bonusAmountConfirmed;
        ICommand _bonusAmountConfirmedSelectCommand;
        bool _isGiveBonusesButtonEnabled;
        ICommand _commentCompletedCommand;
        ICommand _giveBonusesCommand;

        public INavigation Navigation { get; set; }
        /// <summary>
        /// Set by the page to move focus to the element named by the given property name; while
        /// unset, focus calls do nothing.
        /// </summary>
        public Action<string> FocusToAction { get; set; }

        public GivingBonusesPageViewModel(IBonusesUpdateSupport root)
        {
            _root = root;
        }

        public bool IsLoading
        {
            get => _isLoading;
            set => Set(ref _isLoading, value);
        }

        /// <summary>
        /// ErrorMessage's setter raises this together with itself, so bindings refresh both.
        /// </summary>
        public bool IsError => ErrorMessage != null;

        public string ErrorMessage
        {
            get => _errorMessage;
            set => Set(ref _errorMessage, value, () => RaisePropertyChanged(nameof(IsError)));
        }

        public bool IsPhoneError
        {
            get => _phoneError;
            // The prompt text adds a hint about entering 10 digits while this is true, so a change
            // also notifies PhoneLabelText.
            set => Set(ref _phoneError, value, () => RaisePropertyChanged(nameof(PhoneLabelText)));
        }

        public string Phone
        {
            get => _phone;
            set => Set(ref _phone, value);
        }

        public string PhoneLabelText
        {
            get
            {
                var sb = new StringBuilder();
                sb.Append("Введите номер телефона человека, которому собираетесь подарить бонусы");
                if (IsPhoneError)
                    sb.Append(" (укажите 10 цифр номера телефона)");
                sb.Append('.');
                return sb.ToString();
            }
        }

        /// <summary>
        /// Created lazily on first access; it only puts focus on the phone field, wrapped in the
        /// loading flag.
        /// </summary>
        public AsyncCommand InitializeCommand => _initializeCommand ?? (_initializeCommand = new AsyncCommand(async () =>
        {
            IsLoading = true;
            try
            {
                FocusTo(nameof(Phone));
            }
            catch (Exception e)
            {
                if (!_isClosed)
                    await CommonFunctions.SendErrorMessageAsync(Navigation, e);
            }
            finally
            {
                IsLoading = false;
            }
        }));

        public bool IsStep2 => SapInfo != null;

        /// <summary>
        /// "close" and "closeAndRefresh" always close. Any other action, including null from the
        /// back button, closes only on step one and otherwise returns to the phone step.
        /// </summary>
        public AsyncCommand<string> CancelCommand => _cancelCommand ?? (_cancelCommand = new AsyncCommand<string>(async action =>
        {
            try
            {
                if (action == "close" || action == "closeAndRefresh" || !IsStep2)
                {
                    _isClosed = true;
                    var refreshTask = Task.CompletedTask;
                    // The bonus reload and the modal pop run concurrently, and both are awaited.
                    if (action == "closeAndRefresh" && _root != null)
                        refreshTask = _root.UpdateBonuses();
                    await Task.WhenAll(refreshTask, Navigation.PopModalAsync());
                    return;
                }

                // Clearing SapInfo drops back to step one; the typed phone is kept.
                ErrorMessage = null;
                SapInfo = null;
                FocusTo(nameof(Phone));
            }
            catch (Exception ex)
            {
                await CommonFunctions.SendErrorMessageAsync(Navigation, ex);
            }
        }));

        public bool IsNextButtonEnabled
        {
            get => _isNextButtonEnabled;
            set => Set(ref _isNextButtonEnabled, value);
        }

        public ICommand NextCommand => _nextCommand ?? (_nextCommand = new AsyncCommand(async () =>
        {
            // Ignores presses while a request is running or once the receiver has already been
            // found.
            if (IsLoading || IsStep2) return;

            if (!ValidatePhone(showError: true))
            {
                FocusTo(nameof(Phone));
                return;
            }
            
            IsLoading = true;
            try
            {
                // Info request with the phone reformatted to the default short format; it returns
                // the receiver and limits and gives nothing.
                var sapInfo = await ClientService.BonusGiftProcessAsync(new()
                    { PartnerCode = ClientService.Data.Client.Partner, ReceiverPhone = Phone.ToFormattedPhone(PhoneUtils.DefaultShortFormat), Action = BonusGiftProcessAction.Info });
                if (sapInfo == null)
                {
                    ErrorMessage = CommonFunctions.DefaultErrorMessage;
                    return;
                }

                if (!sapInfo.IsOk)
                {
                    // Uses the server message, or the default when it is blank, with trailing dots
                    // trimmed and exactly one added, e.g. "Not found.." becomes "Not found.".
                    ErrorMessage = (sapInfo.Message.ToNullIfWhiteSpace() ?? CommonFunctions.DefaultErrorMessage).TrimEnd('.') + ".";
                    FocusTo(nameof(Phone));
                    return;
                }

                SapInfo = sapInfo;
                ErrorMessage = null;
                // Prefills the amount with the minimum; without a minimum the previous text stays.
                // Setting BonusAmount also clears any pending confirmation.
                if (sapInfo.MinBonusAmountCanBeGiven.HasValue)
                    BonusAmount = sapInfo.MinBonusAmountCanBeGiven.Value.ToString("0");
                IsBonusAmountError = false;
                Comment = null;
                BonusAmountForConfirm = null;
                // Recomputes the give button state without flagging an error before the user has
                // typed anything.
                ValidateBonusAmount(showError: false);

                FocusTo(nameof(BonusAmount));
            }
            catch (Exception e)
            {
                if (!_isClosed)
                    await CommonFunctions.SendErrorMessageAsync(Navigation, e);
            }
            finally
            {
                IsLoading = false;
            }
        }));

        public ICommand PhoneTextChangedCommand => _phoneTextChangedCommand ?? (_phoneTextChangedCommand = new Command(() =>
        {
            ValidatePhone(showError: false);
        }));

        /// <summary>
        /// Pressing enter in the phone field acts like the Next button.
        /// </summary>
        public ICommand PhoneCompletedCommand => _phoneCompletedCommand ?? (_phoneCompletedCommand = new Command(() =>
        {
            NextCommand.Execute(null);
        }));

        public ICommand PhoneUnfocusedCommand => _phoneUnfocusedCommand ?? (_phoneUnfocusedCommand = new Command(() =>
        {
            ValidatePhone(showError: true);
        }));

        public BonusGiftProcessResultDto SapInfo
        {
            get => _sapInfo;
            // The step flag, the amount label and the confirmation text all read SapInfo, so each
            // of them is notified.
            set => Set(ref _sapInfo, value, () => RaisePropertiesChanged(nameof(IsStep2), nameof(BonusAmountLabelText), nameof(IsBonusAmountForConfirmVisible), nameof(BonusAmountConfirmedLabelText)));
        }

        public string BonusAmountLabelText
        {
            get
            {
                var sb = new StringBuilder();
                sb.Append("Клиент");
                // Receiver info is added in parentheses only when it is not blank, placed straight
                // after the word with no space.
                if (SapInfo != null && SapInfo.ReceiverInfo.IsNotNullAndWhiteSpace())
                    sb.Append('(').Append(SapInfo.ReceiverInfo).Append(')');
                sb.Append(" найден.");
                // The balance and min/max parts need SapInfo; on step one the label holds only the
                // fixed text and the optional error hint.
                if (SapInfo != null)
                    sb.Append(" У Вас в данный момент суммарно ").Append(ToNumBonusesString(SapInfo.BonusAmountAll)).Append('.');
                sb.Append(" Введите количество бонусов, которые планируете подарить");
                if (IsBonusAmountError)
                    sb.Append(" (укажите сумму бонусов)");
                sb.Append('.');
                if (SapInfo != null)
                {
                    if (SapInfo.MinBonusAmountCanBeGiven.HasValue)
                        sb.Append(" Минимум ").Append(ToNumBonusesString(SapInfo.MinBonusAmountCanBeGiven.Value)).Append('.');
                    if (SapInfo.MaxBonusAmountCanBeGiven.HasValue)
                        sb.Append(" Максимум ").Append(ToNumBonusesString(SapInfo.MaxBonusAmountCanBeGiven.Value)).Append('.');
                }
                return sb.ToString();
            }
        }

        public bool IsBonusAmountError
        {
            get => _bonusAmountError;
            set => Set(ref _bonusAmountError, value, () => RaisePropertyChanged(nameof(BonusAmountLabelText)));
        }

        public string BonusAmount
        {
            get => _bonusAmount;
            // Any edit to the amount voids a pending confirmation, so a changed amount has to be
            // confirmed again before it is sent.
            set
            {
                Set(ref _bonusAmount, value);
                BonusAmountForConfirm = null;
            }
        }

        public ICommand BonusAmountChangedCommand => _bonusAmountChangedCommand ?? (_bonusAmountChangedCommand = new Command(() =>
        {
            ValidateBonusAmount(showError: false);
        }));

        /// <summary>
        /// Enter in the amount field moves on to the comment only when the amount is valid,
        /// otherwise it keeps focus on the amount.
        /// </summary>
        public ICommand BonusAmountCompletedCommand => _bonusAmountCompletedCommand ?? (_bonusAmountCompletedCommand = new Command(() =>
        {
            if (!ValidateBonusAmount(showError: true))
            {
                FocusTo(nameof(BonusAmount));
                return;
            }
    
            FocusTo(nameof(Comment));
        }));
        
        public ICommand BonusAmountUnfocusedCommand => _bonusAmountUnfocusedCommand ?? (_bonusAmountUnfocusedCommand = new Command(() =>
        {
            ValidateBonusAmount(showError: true);
        }));

        /// <summary>
        /// Maximum comment length taken from the request DTO, exposed so the entry can limit input.
        /// </summary>
        public int CommentMaxLenght => BonusGiftProcessRequestDto.CommentMaxLenght;

        public string Comment
        {
            get => _comment;
            set => Set(ref _comment, value);
        }

        /// <summary>
        /// The confirmation area shows only on step two while an amount is waiting for
        /// confirmation.
        /// </summary>
        public bool IsBonusAmountForConfirmVisible => IsStep2 && BonusAmountForConfirm.HasValue;
        
        long? BonusAmountForConfirm
        {
            get => _bonusAmountForConfirm;
            set => Set(ref _bonusAmountForConfirm, value, () => RaisePropertiesChanged(nameof(IsBonusAmountForConfirmVisible), nameof(BonusAmountConfirmedLabelText)));
        }
        
        public bool IsBonusAmountForConfirmBlinked
        {
            get => _blinkBonusAmountForConfirm;
            set => Set(ref _blinkBonusAmountForConfirm, value);
        }

        public bool BonusAmountConfirmed
        {
            get => _bonusAmountConfirmed;
            set => Set(ref _bonusAmountConfirmed, value);
        }

        public string BonusAmountConfirmedLabelText
        {
            get
            {
                if (!BonusAmountForConfirm.HasValue || SapInfo == null)
                    return null;
                return $"Вы уверены что хотите подарить {ToNumBonusesString(BonusAmountForConfirm.Value)} другу ({SapInfo.ReceiverInfo})?";
            }
        }

        /// <summary>
        /// Each tap flips the confirmation flag; the give command reads it on its next run.
        /// </summary>
        public ICommand BonusAmountConfirmedSelectCommand => _bonusAmountConfirmedSelectCommand ?? (_bonusAmountConfirmedSelectCommand = new Command(() =>
        {
            BonusAmountConfirmed = !BonusAmountConfirmed;
        }));

        public bool IsGiveBonusesButtonEnabled
        {
            get => _isGiveBonusesButtonEnabled;
            set => Set(ref _isGiveBonusesButtonEnabled, value);
        }

        /// <summary>
        /// Enter in the comment field tries to give the bonuses.
        /// </summary>
        public ICommand CommentCompletedCommand => _commentCompletedCommand ?? (_commentCompletedCommand = new Command(() =>
        {
            GiveBonusesCommand.Execute(null);
        }));

        public ICommand GiveBonusesCommand => _giveBonusesCommand ?? (_giveBonusesCommand = new AsyncCommand(async () =>
        {
            // Runs only on step two and only when no request is in flight.
            if (IsLoading || !IsStep2) return;

            if (!ValidatePhone(showError: true))
            {
                FocusTo(nameof(Phone));
                return;
            }

            // A parse failure yields null and a non-positive number fails the check; in both cases
            // focus returns to the amount.
            if (!ValidateBonusAmount(showError: true, out var bonusAmount) || !bonusAmount.HasValue)
            {
                FocusTo(nameof(BonusAmount));
                return;
            }
            var bonusAmountLong = bonusAmount.Value;
            
            IsLoading = true;
            try
            {
                // Amounts above 99,999,999,999 are refused before any request is made.
                if (bonusAmountLong > 99_999_999_999m)
                {
                    ErrorMessage = $"Вы указали слишком большое количество бонусов.";
                    FocusTo(nameof(BonusAmount));
                    return;
                }
                
                // When no amount is pending or the toggle is off, the press only stores the amount
                // for confirmation and returns. The request goes out on a later press, once
                // BonusAmountConfirmed is true and the amount has not been edited since.
                if (!BonusAmountForConfirm.HasValue || !BonusAmountConfirmed)
                {
                    ErrorMessage = null;
                    BonusAmountForConfirm = bonusAmountLong;
                    BonusAmountConfirmed = false;
                    // Loading is cleared before the early return so the page is usable while the
                    // user confirms; finally clears it again.
                    IsLoading = false;
                    FocusTo(nameof(BonusAmountConfirmed));
                    // The blink flag is raised and reset around a single yield, so bound views see
                    // a true-then-false pulse.
                    IsBonusAmountForConfirmBlinked = true;
                    try
                    {
                        await Task.Yield();
                    }
                    finally
                    {
                        IsBonusAmountForConfirmBlinked = false;
                    }

                    return;
                }

                // Give request with the same phone and the parsed amount; a blank comment is sent
                // as null.
                var info = await ClientService.BonusGiftProcessAsync(new()
                {
                    PartnerCode = ClientService.Data.Client.Partner,
                    ReceiverPhone = Phone.ToFormattedPhone(PhoneUtils.DefaultShortFormat),
                    Action = BonusGiftProcessAction.Give,
                    BonusAmount = bonusAmountLong,
                    Comment = Comment.ToNullIfWhiteSpace()
                });
                if (info == null)
                {
                    ErrorMessage = CommonFunctions.DefaultErrorMessage;
                    return;
                }

                if (!info.IsOk)
                {
                    ErrorMessage = (info.Message.ToNullIfWhiteSpace() ?? CommonFunctions.DefaultErrorMessage).TrimEnd('.') + ".";
                    // A failed result replaces SapInfo, so the labels show the limits it returns
                    // while the page stays on step two.
                    SapInfo = info;
                    FocusTo(nameof(BonusAmount));
                    return;
                }

                // Disables the give button before the success popup, whose callback closes the
                // modal and reloads bonuses.
                IsGiveBonusesButtonEnabled = false;
                await CommonFunctions.ShowPopupMessage("Подари бонусы другу", $"Вы успешно подарили {ToNumBonusesString(info.AllBonusesGiven)} (из них {ToNumBonusesString(info.BonusesGiven)} по Программе лояльности " +
                    $"и {info.ExtraBonusesGiven:0} экстра {ToBonusesString(info.ExtraBonusesGiven)}).", async () => await CancelCommand.ExecuteAsync("closeAndRefresh"),
                    fontSize: 16, textHeight: 80, subTextFontSize: 16, subTextHeight: 80, subTextAlignment: TextAlignment.Center);
            }
            catch (Exception e)
            {
                // Errors are shown only while the modal has not started closing.
                if (!_isClosed)
                    await CommonFunctions.SendErrorMessageAsync(Navigation, e);
            }
            finally
            {
                IsLoading = false;
            }
        }));
        
        /// <summary>
        /// The phone is valid when normalization gives a non-null value. The result enables Next,
        /// and the error flag is updated only when showError is set. An invalid phone also clears
        /// SapInfo, which drops the page back to step one.
        /// </summary>
        bool ValidatePhone(bool showError)
        {
            bool res = Phone.ToNormalizedPhone() != null;
            IsNextButtonEnabled = res;
            if (showError)
                IsPhoneError = !res;
            if (!res)
                SapInfo = null;
            return res;
        }

        /// <summary>
        /// Parses the text as a long. bonusAmount gets the parsed value even when it is zero or
        /// negative, and is null only when parsing fails: "-5" gives -5 and false, "" gives null
        /// and false, "300" gives 300 and true. The give button follows the result.
        /// </summary>
        bool ValidateBonusAmount(bool showError, out long? bonusAmount)
        {
            bool res = long.TryParse(BonusAmount, out long longRes);
            bonusAmount = !res ? null : longRes;
            res = res && longRes > 0L;
            
            IsGiveBonusesButtonEnabled = res;
            if (showError)
                IsBonusAmountError = !res;
            return res;
        }

        bool ValidateBonusAmount(bool showError) => ValidateBonusAmount(showError, out _);

        async Task<string> ValidateBonusesSufficiency(BonusGiftProcessInfoDto info, bool showMessageAndExit)
        {
            if (info.MinBonusAmountCanBeGiven.HasValue)
            {
                if (info.BonusAmountAll < info.MinBonusAmountCanBeGiven.Value)
                {
                    string errorMessage = $"Недостаточно бонусов. У Вас сейчас {ToNumBonusesString(info.BonusAmountAll)}, а подарить можно минимум {ToNumBonusesString(info.MinBonusAmountCanBeGiven.Value)}.";
                    if (showMessageAndExit)
                    {
                        await CommonFunctions.ShowPopupMessage("Подари бонусы другу", errorMessage, async () => await CancelCommand.ExecuteAsync("closeAndRefresh"),
                            fontSize: 16, textHeight: 80, subTextFontSize: 16, subTextHeight: 80, subTextAlignment: TextAlignment.Center);
                    }
                    return errorMessage;
                }
            }
            return null;
        }
        
        /// <summary>
        /// Does nothing when the page has not set FocusToAction.
        /// </summary>
        void FocusTo(string elementName) => FocusToAction?.Invoke(elementName);

        /// <summary>
        /// Runs CancelCommand with a null action, so back steps from two to one, or closes on step
        /// one. It returns true to report the press as handled.
        /// </summary>
        public bool OnBackButtonPressed()
        {
            ((ICommand) CancelCommand).Execute(null);
            return true;
        }

        /// <summary>
        /// The count is cast to long for GetNumDeclension, which picks one of the three word forms.
        /// </summary>
        static string ToBonusesString(decimal bonusAmount) => StringUtils.GetNumDeclension((long) bonusAmount, "бонус", "бонусов", "бонуса");

        /// <summary>
        /// Formats the number without decimals followed by the word, e.g. 5 gives "5 " plus the
        /// form chosen for 5.
        /// </summary>
        static string ToNumBonusesString(decimal bonusAmount) => $"{bonusAmount:0} {ToBonusesString(bonusAmount)}";
    }
}
