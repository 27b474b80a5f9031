/*
 * Drives the loan-signing page: it checks for unsigned loans, loads the partner's cards and cancel
 * reasons, then fetches the Delivery-status loan, polling until one exists. Signing is confirmed
 * either by an SMS code the user types, which ValidateCode sends, or by a push notification whose
 * result a background task awaits while a one-second countdown runs. The countdown and the loan
 * poll share _token, so only one of them runs at a time. Choosing a cancel reason in a modal poll
 * triggers deletion, and the pawn ticket PDF is saved through a platform downloader. Dispose
 * cancels running loops and unsubscribes the downloader.
 */
namespace drarotor.pawn.ViewModels.Loans
{
    using System;
    using System.Collections.ObjectModel;
    using System.Linq;
    using System.Threading;
    using System.Threading.Tasks;

    using Rg.Plugins.Popup.Services;

    using Xamarin.Forms;

    using drarotor.pawn.Classes;
    using drarotor.pawn.Dto;
    using drarotor.pawn.Dto.Loans;
    using drarotor.pawn.Dto.MobileId;
    using drarotor.pawn.Models;
    using drarotor.pawn.Services;
    using drarotor.pawn.ViewModels.Popup;
    using drarotor.pawn.Views;
    using drarotor.pawn.Views.Loans;

    using Command = drarotor.pawn.Infrastructure.Command;

    public class LoanViewPageViewModel : ViewModelBase, IDisposable
    {
        /// <summary>
        /// Seconds per countdown tick; OnTimerSendCodeCallback subtracts this from ResetCodeAfter
        /// on each tick.
        /// </summary>
        private const int TIMER_INTERVAL = 1;
        /// <summary>
        /// Seconds between loan polls in RunTimerAsync, so the Delivery loan is requested again
        /// every 20 seconds until it exists.
        /// </summary>
        private const int LOAD_INTERVAL = 20;

        private readonly INavigation _navigation;
        private readonly LoanModel _loanModel;
        private IFileDownloader _downloader;
        private ExtendedSignStateEnum _state;
        private bool _isLoading;
        /// <summary>
        /// Seconds left before a code can be requested again; the countdown task lowers it, and the
        /// notification check sets it to 0 when it finishes.
        /// </summary>
        private int _resetCodeAfter;
        private string _confirmCode;
        private string _loanTimeExpired;
        private PollItemViewModel _selectedCancelReason;
        private PartnerCardView _selectedCard;
        /// <summary>
        /// Shared by RunTimerAsync and StartCodeTimer: each starts only while it is null, so the
        /// loan poll and the code countdown never run together, and setting it to null ends either
        /// loop.
        /// </summary>
        private CancellationTokenSource _token;
        /// <summary>
        /// Exists only while a notification sign check runs; the background check tests it after
        /// its server call and drops its result if it was cleared in the meantime.
        /// </summary>
        private CancellationTokenSource _notificationCheckToken;
        private Task _timer;
        private Task _notificationCheckTimer;
        private LoanDto _currentLoan;
        private Command _initializeData;
        private Command _navigateOnMainPage;
        private Command _showRemoveTicket;
        private Command _deleteLoan;
        private Command _downloadLoanPdf;
        private Command _signLoan;
        private Command _validateCode;
        private Command _selectCard;
        private Command _sendSms;

        /// <summary>
        /// State is Loading until InitializeLoanDtoAsync finishes; the model and navigation are
        /// stored before InitializeData runs because the command reads both. Execute starts the
        /// async work, and the constructor returns before that work completes.
        /// </summary>
        public LoanViewPageViewModel(LoanModel loanModel, INavigation navigation, bool isInProgress)
        {
            this.State = ExtendedSignStateEnum.Loading;
            this.IsInProgress = isInProgress;
            this._loanModel = loanModel;
            this._navigation = navigation;
            this.InitializeData.Execute(null);
        }

        public bool IsInProgress { get; }

        public ExtendedSignStateEnum State
        {
            get => this._state;
            set => this.Set(ref this._state, value);
        }

        public bool IsLoading
        {
            get => this._isLoading;
            set => this.Set(ref this._isLoading, value);
        }

        public int ResetCodeAfter
        {
            get => this._resetCodeAfter;
            set => this.Set(ref this._resetCodeAfter, value);
        }

        public string ConfirmCode
        {
            get => this._confirmCode;
            set => this.Set(ref this._confirmCode, value);
        }

        public string LoanTimeExpired
        {
            get => this._loanTimeExpired;
            set => this.Set(ref this._loanTimeExpired, value);
        }

        public PollItemViewModel SelectedCancelReason
        {
            get => this._selectedCancelReason;
            set => this.Set(ref this._selectedCancelReason, value);
        }

        public LoanDto CurrentLoan
        {
            get => this._currentLoan;
            set => this.Set(ref this._currentLoan, value);
        }

        public PartnerCardView SelectedCard
        {
            get => this._selectedCard;
            set => this.Set(ref this._selectedCard, value);
        }

        public ObservableCollection<PartnerCardView> Cards { get; set; }

        public ObservableCollection<PollItemViewModel> CancelReasons { get; set; }

        public LoanModel LoanModel => this._loanModel;

        public CardSelectorViewModel CardSelectorVM { get; set; }

        public SbpBankSelectorViewModel SbpBankSelectorVM { get; set; }

        /// <summary>
        /// Returns the card from CardSelectorVM if there is one, else the SBP bank from
        /// SbpBankSelectorVM; null when neither selector is set or has a selection. The cast to
        /// object lets ?? combine the two types.
        /// </summary>
        public object SelectedAccount => (object)this.CardSelectorVM?.SelectedCard ?? this.SbpBankSelectorVM?.SelectedBank;

        public Command InitializeData
        {
            get
            {
                // Created once and cached, like every command below; each one catches any
                // exception and shows it through SendErrorMessageAsync.
                return this._initializeData ?? (this._initializeData = new Command(async (obj) =>
                {
                    try
                    {
                        // With no unsigned loans for the partner there is nothing to sign, so the
                        // page returns to the main page.
                        if (!await ClientService.CheckPartnerNotSignedLoans())
                        {
                            await ModalHelper.NavigateToMainPage(this._navigation, true);

                            return;
                        }

                        // Cards load before the loan so that GetLoanAsync can preselect the first
                        // card as the payout card.
                        await this.InitializeCardsAsync();
                        await this.InitializeCancelReasonsAsync();
                        await this.InitializeLoanDtoAsync(LoanStatusEnum.Delivery);
                    }
                    catch (Exception error)
                    {
                        await CommonFunctions.SendErrorMessageAsync(this._navigation, error);
                    }
                }));
            }
        }

        public Command NavigateOnMainPage
        {
            get
            {
                return this._navigateOnMainPage ?? (this._navigateOnMainPage = new Command(async (obj) =>
                {
                    try
                    {
                        await ModalHelper.NavigateToMainPage(this._navigation, true);
                    }
                    catch (Exception error)
                    {
                        await CommonFunctions.SendErrorMessageAsync(this._navigation, error);
                    }
                }));
            }
        }

        public Command ShowRemoveTicket
        {
            get
            {
                return this._showRemoveTicket ?? (this._showRemoveTicket = new Command(async (obj) =>
                {
                    try
                    {
                        // Reasons are fetched only on first use; later calls reuse the same
                        // collection.
                        await this.InitializeCancelReasonsAsync();

                        var pollView = new PollView();
                        var pollViewModel = new PollViewModel(this._navigation, this.CancelReasons)
                        {
                            Header = "Удаление заявки",
                            Description = "Укажите причину удаления заявки (не обязательно)"
                        };

                        pollView.BindingContext = pollViewModel;

                        // The handler unsubscribes itself on its first call.
                        pollViewModel.SelectionApplied += HandleOnCancelReasonSelectionApplied;
                        await this._navigation.PushModalAsync(pollView);
                    }
                    catch (Exception error)
                    {
                        await CommonFunctions.SendErrorMessageAsync(this._navigation, error);
                    }
                }));
            }
        }

        public Command SignLoan
        {
            get
            {
                return this._signLoan ?? (this._signLoan = new Command(async (obj) =>
                {
                    try
                    {
                        await this.OnSendCodeAsync();
                    }
                    catch (Exception error)
                    {
                        await CommonFunctions.SendErrorMessageAsync(this._navigation, error);
                    }
                }));
            }
        }

        public Command ValidateCode
        {
            get
            {
                // Enabled only when the confirmation code has 5 characters and a payout card is
                // selected.
                return this._validateCode ?? (this._validateCode = new Command(async (obj) =>
                {
                    try
                    {
                        await this.ValidateCodeAsync();
                    }
                    catch (Exception error)
                    {
                        await CommonFunctions.SendErrorMessageAsync(this._navigation, error);
                    }
                }, canExecute: (canExecute) => (this.IsApproveEnabled() && this.SelectedCard != null)));
            }
        }

        public Command SelectCard
        {
            get
            {
                // Can execute only while Cards holds at least one card.
                return this._selectCard ?? (this._selectCard = new Command(
                    obj =>
                    {
                        // Non-card parameters are ignored. The previous card is unmarked before
                        // the new one is marked, so at most one card shows as selected, and its
                        // raw item becomes the loan's PayCard, which ValidateCodeAsync and the
                        // notification check send to the server.
                        if (obj is PartnerCardView card)
                        {
                            if(this.SelectedCard != null)
                                this.SelectedCard.IsSelect = false;
                            this.SelectedCard = card;
                            if (this._loanModel != null)
                            {
                                this._loanModel.PayCard = this.SelectedCard.RawItem;
                            }

                            this.SelectedCard.IsSelect = true;
                        }
                    },
                    canExecute: x => this.Cards != null && this.Cards.Any()));
            }
        }

        public Command SendSms
        {
            get
            {
                return this._sendSms ?? (this._sendSms = new Command(async (obj) =>
                {
                    try
                    {
                        await this.SendSmsAsync();
                    }
                    catch (Exception error)
                    {
                        await CommonFunctions.SendErrorMessageAsync(this._navigation, error);
                    }
                }));
            }
        }

        public Command DownloadLoanPdf
        {
            get
            {
                return this._downloadLoanPdf ?? (this._downloadLoanPdf = new Command(async (obj) =>
                {
                    try
                    {
                        await this.DownloadLoanPdfAsync();
                    }
                    catch (Exception error)
                    {
                        await CommonFunctions.SendErrorMessageAsync(this._navigation, error);
                    }
                }));
            }
        }

        public Command DeleteLoan
        {
            get
            {
                return this._deleteLoan ?? (this._deleteLoan = new Command(async (obj) =>
                {
                    try
                    {
                        await this.DeleteLoanAsync();
                    }
                    catch (Exception error)
                    {
                        await CommonFunctions.SendErrorMessageAsync(this._navigation, error);
                    }
                }));
            }
        }

        /// <summary>
        /// Unsubscribes first so a later poll does not call it twice, then stores the chosen reason
        /// and starts deletion through DeleteLoan, which reads SelectedCancelReason.
        /// </summary>
        private void HandleOnCancelReasonSelectionApplied(PollItemViewModel selectedItemViewModel, PollViewModel popupViewModel)
        {
            popupViewModel.SelectionApplied -= HandleOnCancelReasonSelectionApplied;

            this.SelectedCancelReason = selectedItemViewModel;

            this.DeleteLoan.Execute(null);
        }


        private async Task InitializeCardsAsync()
        {
            // Created on the first call and cleared on later ones, so loading again never
            // duplicates cards.
            if (this.Cards == null)
            {
                this.Cards = new ObservableCollection<PartnerCardView>();
            }
            else
            {
                this.Cards.Clear();
            }

            // Cards come from the server for the current client's partner; an empty result leaves
            // Cards empty.
            var cards = await ClientService.GetPartnerCards(ClientService.Data.Client.Partner);
            if (cards.Any())
            {
                foreach (var item in cards)
                {
                    this.Cards.Add(item);
                }
            }
        }

        private async Task InitializeCancelReasonsAsync()
        {
            if (this.CancelReasons == null)
            {
                var reasons = await ClientService.GetCancelReasons();
                // A null response or an empty list yields an empty collection instead of null, so
                // the poll still opens but lists nothing; because CancelReasons is then non-null,
                // the fetch is not repeated.
                if(reasons?.CancelReasons!= null && reasons.CancelReasons.Any())
                {
                    // Each reason's key becomes Key, which is later cast to LoanCancelReasonType,
                    // and its text is both the title and the answer sent on deletion.
                    this.CancelReasons = new ObservableCollection<PollItemViewModel>(from c in reasons.CancelReasons
                                                                                     select new PollItemViewModel()
                                                                                     {
                                                                                         Key = c.Key,
                                                                                         Title = c.Value,
                                                                                         Answer = c.Value
                                                                                     });

                    // The reason whose text is "Другое" becomes a free-text item: IsEntry makes
                    // its answer box visible when selected, and Answer starts empty so it can hold
                    // the user's text.
                    var anotherReason = this.CancelReasons.FirstOrDefault(c => c.Answer == "Другое");
                    if (anotherReason != null)
                    {
                        anotherReason.IsEntry = true;
                        anotherReason.Answer = string.Empty;
                    }
                }
                else
                {
                    this.CancelReasons = new ObservableCollection<PollItemViewModel>();
                }
            }
        }

        private async Task InitializeLoanDtoAsync(LoanStatusEnum status)
        {
            // Assigned to the field, not the CurrentLoan property, so no change notification is
            // raised for it here.
            this._currentLoan = await this.GetLoanAsync(status);

            if (this._currentLoan == null)
            {
                // No loan yet: RunTimerAsync keeps polling until one appears, so State stays
                // Loading until then.
                await this.RunTimerAsync();
            }

            this.State = ExtendedSignStateEnum.None;
        }

        private async Task RunTimerAsync()
        {
            // Skipped while _token is set, which means a code countdown or another poll already
            // holds it.
            if (this._token == null)
            {
                this._token = new CancellationTokenSource();
                // The loop ends when TimerCallBackAsync cancels the token after finding a loan
                // (the loop test then fails), when _token is cleared elsewhere, or on any other
                // exception, which clears _token and is rethrown to InitializeData's handler.
                while (this._token?.IsCancellationRequested != true)
                {
                    try
                    {
                        if (this._token != null)
                        {
                            await Task.Delay(LOAD_INTERVAL * 1000, this._token.Token);

                            await this.TimerCallBackAsync(this._token);
                            continue;
                        }
                    }
                    catch (OperationCanceledException)
                    {
                    }
                    catch
                    {
                        this._token = null;
                        throw;
                    }
                    break;
                }
                // Cleared so that StartCodeTimer can later create its own token.
                this._token = null;
            }
        }

        private async Task<LoanDto> GetLoanAsync(LoanStatusEnum status)
        {
            // Requests the partner's loans with the given status and no other filters; only the
            // first one is used.
            var loans = await ClientService.GetLoans(ClientService.Data.Client.Partner, null, null, null, loanStatus: status);
            var loan = loans?.FirstOrDefault();

            if (loan != null && this._loanModel != null)
            {
                // SecNum is the value DownloadLoanPdfAsync uses to fetch the PDF.
                this._loanModel.SecNum = loan.NewSecnumb;

                if (this.Cards != null && this.Cards.Count() > 0)
                {
                    // The first card is preselected as the payout card on each fetch that finds a
                    // loan.
                    this.SelectCard.Execute(this.Cards.FirstOrDefault());
                }

                try
                {
                    // Expiry is the date plus a time of day, e.g. 14:30:00 added to a date at
                    // midnight gives that day at 14:30:00, formatted as day.month.year
                    // hours:minutes:seconds; any exception leaves LoanTimeExpired null.
                    DateTime date = loan.ExpireDate;
                    date = date.Add(loan.ExpireTime);
                    this.LoanTimeExpired = date.ToString("dd.MM.yyyy HH:mm:ss");
                }
                catch
                {
                    this.LoanTimeExpired = null;
                }
            }

            return loan;
        }

        /// <summary>
        /// Asks the server whether a loan auth code already exists for the client's phone; codeType
        /// narrows the check and null leaves it open. Exceptions reach the caller.
        /// </summary>
        private async Task<CheckAuthCodeExistsResponse> GetAuthCodeExists(CheckAuthorizeType? codeType, int? requestNumber, string ticketNum)
        {
            try
            {
                return await ClientService.CheckAuthCodeExists(
                    ClientService.Data.Client.Phone,
                    requestNumber,
                    ticketNum,
                    authOperationType: PartnerAuthOperationType.Loan,
                    codeType: codeType);
            }
            catch (Exception)
            {
                throw;
            }
        }

        /// <summary>
        /// A code counts as complete at exactly 5 characters; null or any other length fails.
        /// </summary>
        public bool IsCodeValid()
        {
            return this._confirmCode?.Length == 5;
        }

        /// <summary>
        /// Same 5-character test, used by the ValidateCode command's canExecute.
        /// </summary>
        private bool IsApproveEnabled()
        {
            return this._confirmCode?.Length == 5;
        }

        private async Task OnSendCodeAsync()
        {
            this.IsLoading = true;

            try
            {
                // An existing code decides the path; when there is none, signing starts with a
                // push notification.
                var result = await this.GetAuthCodeExists(null, null, null);
                if (result != null)
                {
                    // SendSms leads to SendSmsAsync, which reuses or sends an SMS code;
                    // SendNotification moves to code entry with the server's remaining resend
                    // wait; any other type leaves State as it is.
                    if (result.CodeType == CheckAuthorizeType.SendSms)
                    {
                        await this.SendSmsAsync();
                    }
                    else if (result.CodeType == CheckAuthorizeType.SendNotification)
                    {
                        this.State = ExtendedSignStateEnum.SendSms;
                        this.ResetCodeAfter = result.ResendCodeAfter;
                        this.StartCodeTimer();
                    }
                }
                else
                {
                    // Running loops are stopped so the new countdown can start; the user then
                    // waits up to 30 seconds while the notification check runs, and if 0 is
                    // reached first the page switches to SendNotificationGetResult.
                    this.StopTimer();
                    this.StopNotificationCheckTimer();

                    this.ResetCodeAfter = 30;

                    this.State = ExtendedSignStateEnum.SendNotification;

                    this.StartCodeTimer();
                    this.StartNotificationCheckTimer();
                }
            }
            finally
            {
                this.IsLoading = false;
            }
        }

        private async Task ValidateCodeAsync()
        {
            if (this.IsCodeValid())
            {
                this.IsLoading = true;

                try
                {
                    // Runs only for a loan with a positive request number; otherwise the code is
                    // not sent.
                    if (this.CurrentLoan?.RequestNumber > 0)
                    {
                        // Sends the typed code together with the selected payout card.
                        var res = await ClientService.CheckSignLoanCode(ClientService.Data.Client.Partner, ClientService.Data.Client.Phone, this._currentLoan.RequestNumber, this._currentLoan.NewSecnumb, this.ConfirmCode, null, authOperationType: PartnerAuthOperationType.Loan, partnerCard: this._loanModel.PayCard);

                        if (res != null)
                        {
                            if (res.IsSuccess)
                            {
                                // The final page is pushed on the main thread.
                                Device.BeginInvokeOnMainThread(async () =>
                                {
                                    await this._navigation.PushModalAsync(new LoanFinalPage(new LoanFinalViewModel(this._navigation, this._loanModel)));
                                });
                            }
                            else
                            {
                                // Server messages are joined with blank lines; LoanClose moves the
                                // page to its closed state.
                                await PopupNavigation.Instance.PushAsync(new NotificationPopup("Ошибка", string.Join("\n\n", res.Messages)));
                                if (res.LoanClose)
                                {
                                    this.State = ExtendedSignStateEnum.LoanClose;
                                }
                            }
                        }
                    }
                }
                finally
                {
                    this.IsLoading = false;
                }
            }
        }

        private async Task SendSmsAsync()
        {
            this.IsLoading = true;

            try
            {
                // Without a loan request number nothing is sent and State stays unchanged.
                if (this.CurrentLoan?.RequestNumber > 0)
                {
                    // If a notification-type code already exists, the page moves to code entry
                    // with the server's remaining wait and no new message is sent.
                    var code = await GetAuthCodeExists(CheckAuthorizeType.SendNotification, null, null);
                    if (code != null)
                    {
                        this.State = ExtendedSignStateEnum.SendSms;
                        this.ResetCodeAfter = code.ResendCodeAfter;

                        this.StartCodeTimer();

                        return;
                    }


                    // Otherwise a new SMS is requested; on success the countdown starts from the
                    // server's ResendCodeAfter.
                    var res = await ClientService.SendAuthMessageToLoan(ClientService.Data.Client.Partner, ClientService.Data.Client.Phone, this.CurrentLoan.RequestNumber, this.CurrentLoan.NewSecnumb, authOperationType: PartnerAuthOperationType.Loan, afterNotification: false);
                    if (res.IsSuccess)
                    {
                        this.State = ExtendedSignStateEnum.SendSms;
                        this.ResetCodeAfter = res.ResendCodeAfter;

                        this.StartCodeTimer();
                    }
                    else
                    {
                        await PopupNavigation.Instance.PushAsync(new NotificationPopup("Ошибка", string.Join("\n\n", res.Messages)));
                        if (res.LoanClose)
                        {
                            this.State = ExtendedSignStateEnum.LoanClose;
                        }
                    }
                }
            }
            finally
            {
                this.IsLoading = false;
            }
        }

        private async Task DeleteLoanAsync()
        {
            this.IsLoading = true;

            try
            {
                // Deletion needs a loan request number; the reason type and answer are both null
                // when no reason was chosen, and for the free-text item the answer is the user's
                // typed text.
                if (this.CurrentLoan?.RequestNumber > 0)
                {
                    var res = await ClientService.DeleteLoan(ClientService.Data.Client.Partner, this.CurrentLoan.RequestNumber, this.GetLoanCancelReasonType(this.SelectedCancelReason), this.SelectedCancelReason?.Answer);

                    if (res.IsSuccess)
                    {
                        await this._navigation.PushModalAsync(new LoanDeletedPage());
                    }
                    else
                    {
                        await PopupNavigation.Instance.PushAsync(new NotificationPopup("Ошибка", string.Join("\n\n", res.Messages)));
                    }
                }
            }
            finally
            {
                this.IsLoading = false;
            }
        }

        private LoanCancelReasonType? GetLoanCancelReasonType(PollItemViewModel selectedCancelReason)
        {
            // The poll item's Key holds the server's reason key, so it maps directly to the enum
            // value.
            if (selectedCancelReason == null) return null;

            return (LoanCancelReasonType)selectedCancelReason.Key;
        }

        private async Task DownloadLoanPdfAsync()
        {
            // Получение зависимости из контейнера и подписка на события
            if (this._downloader == null)
            {
                // Resolved once as a new instance and subscribed once; Dispose removes the
                // subscription.
                this._downloader = DependencyService.Get<IFileDownloader>(DependencyFetchTarget.NewInstance);

                this._downloader.OnFileDownloaded += this.HandleOnFileDownloaded;
            }

            // Nothing happens until GetLoanAsync has set SecNum.
            if (!string.IsNullOrEmpty(this._loanModel?.SecNum))
            {
                this.IsLoading = true;

                try
                {
                    var content = await ClientService.GetLoanPdf(this._loanModel.SecNum);
                    // A null or empty PDF is not saved.
                    if (content != null && content.Length > 0)
                    {
                        // Выгрузка
                        await this._downloader.DownloadFileAsync(content, "Залоговый билет.pdf");
                    }
                }
                finally
                {
                    this.IsLoading = false;
                }
            }
        }

        private void HandleOnFileDownloaded(object sender, DownloadEventArgs e)
        {
            // The result is reported as a local notification; the saved path is passed only when
            // the file was saved, and a missing service means no notification is sent.
            var notificationService = DependencyService.Get<INotificationService>();
            if (e.FileSaved)
            {
                notificationService?.SendNotification("Загрузка завершена", e.FileName, NotifyTypeEnum.CategoryEvent, e.FilePath);
            }
            else
            {
                notificationService?.SendNotification("Файл не загружен", e.FileName, NotifyTypeEnum.CategoryEvent, "");
            }
        }

        private void StartCodeTimer()
        {
            // Starts only when no token exists, so a running poll or countdown blocks a second
            // one.
            if (this._token == null)
            {
                this._token = new CancellationTokenSource();
                // Runs on the thread pool; after each one-second delay it lowers ResetCodeAfter.
                this._timer = Task.Run(async () =>
                {
                    // The loop stops when the token is cancelled (the delay throws and break
                    // follows) or when StopTimer clears _token (the null check falls through to
                    // break).
                    while (this._token?.IsCancellationRequested != true)
                    {
                        try
                        {
                            if (this._token != null)
                            {
                                await Task.Delay(TIMER_INTERVAL * 1000, this._token.Token);

                                this.OnTimerSendCodeCallback();
                                continue;
                            }
                        }
                        catch (OperationCanceledException)
                        {
                        }
                        break;
                    }
                });
            }
        }

        private void OnTimerSendCodeCallback()
        {
            // Clamped at 0, e.g. 30 reaches 0 after 30 ticks and stays there.
            this.ResetCodeAfter = Math.Max(this.ResetCodeAfter - TIMER_INTERVAL, 0);
            if (this.ResetCodeAfter == 0)
            {
                // SendSms becomes SendSmsTimeOut; the second check then does not match, so only
                // one transition happens per expiry.
                if (this.State == ExtendedSignStateEnum.SendSms)
                {
                    this.State = ExtendedSignStateEnum.SendSmsTimeOut;
                }
                // For a notification, expiry stops the background check so that its late result is
                // dropped, and the page shows the result state.
                if (this.State == ExtendedSignStateEnum.SendNotification)
                {
                    this.StopNotificationCheckTimer();
                    this.State = ExtendedSignStateEnum.SendNotificationGetResult;
                }

                // The countdown stops itself here, which also clears _token for later starts.
                this.StopTimer();
            }
        }

        public void StopNotificationCheckTimer()
        {
            // Acts only if a check was started; clearing the token makes a running check discard
            // its result.
            if (this._notificationCheckTimer != null)
            {
                this._notificationCheckToken?.Cancel();
                this._notificationCheckToken = null;
                this._notificationCheckTimer = null;
            }
        }

        public void StopTimer()
        {
            // Does nothing when no countdown task exists.
            if (this._timer != null)
            {
                this._token?.Cancel();
                this._token = null;
                this._timer = null;
            }
        }

        private async Task TimerCallBackAsync(CancellationTokenSource token)
        {
            // Also assigns the field directly; a found loan cancels the poll token so
            // RunTimerAsync stops.
            this._currentLoan = await this.GetLoanAsync(LoanStatusEnum.Delivery);

            if (this._currentLoan != null)
            {
                token?.Cancel();
            }
        }

        private void StartNotificationCheckTimer()
        {
            if (this._notificationCheckToken == null)
            {
                this._notificationCheckToken = new CancellationTokenSource();

                this._notificationCheckTimer = Task.Run(async () =>
                {
                    // Only the digits of the client's phone are kept before GetNormalizePhone is
                    // applied.
                    var normalizedPhone = new string(ClientService.Data.Client.Phone.Where(c => char.IsDigit(c)).ToArray());

                    normalizedPhone = normalizedPhone.GetNormalizePhone();

                    // One server call carries the sign request with the payout card and returns
                    // the notification result; the continuation below reports any exception from
                    // this task on the main thread.
                    var notyfySendResult = await ClientService.SignLoanNotification(ClientService.Data.Client.Partner, normalizedPhone, this._currentLoan.RequestNumber, this._currentLoan.NewSecnumb, this._loanModel.PayCard, PartnerAuthOperationType.Loan);
                    // A cleared token means the countdown expired or the page was disposed in the
                    // meantime, so the result is ignored.
                    if (this._notificationCheckToken != null)
                    {
                        if (notyfySendResult != null)
                        {
                            if (notyfySendResult.IsSuccess)
                            {
                                // IsSuccess means the call worked and SignSuccess means the client
                                // confirmed, which opens the final page; otherwise State moves to
                                // SendNotificationGetResult.
                                if (notyfySendResult.SignSuccess)
                                {
                                    Device.BeginInvokeOnMainThread(async () =>
                                    {
                                        await this._navigation.PushModalAsync(new LoanFinalPage(new LoanFinalViewModel(this._navigation, this._loanModel)));
                                    });
                                }
                                else
                                {
                                    this.State = ExtendedSignStateEnum.SendNotificationGetResult;
                                }
                            }
                            else
                            {
                                await PopupNavigation.Instance.PushAsync(new NotificationPopup("Ошибка", string.Join("\n\n", notyfySendResult.Messages)));
                                if (notyfySendResult.LoanClose)
                                {
                                    this.State = ExtendedSignStateEnum.LoanClose;
                                }
                                else
                                {
                                    // Any failure other than a closed loan, and a null result,
                                    // return the page to its start state None.
                                    this.State = ExtendedSignStateEnum.None;
                                }
                            }
                        }
                        else
                        {
                            this.State = ExtendedSignStateEnum.None;
                        }

                        // Setting 0 makes the countdown's next tick end it; after a successful
                        // sign State is still SendNotification, so that tick also sets
                        // SendNotificationGetResult.
                        this.ResetCodeAfter = 0;

                        this.StopNotificationCheckTimer();
                    }
                }, this._notificationCheckToken.Token).ContinueWith(t => Device.BeginInvokeOnMainThread(async () =>
                    await CommonFunctions.SendErrorMessageAsync(this._navigation, t.Exception.InnerException)), TaskContinuationOptions.OnlyOnFaulted);
            }
        }

        public void Dispose()
        {
            // Cancelling _token ends whichever loop holds it, the loan poll or the countdown.
            this._token?.Cancel();
            this.StopNotificationCheckTimer();
            if (this._downloader != null)
            {
                this._downloader.OnFileDownloaded -= this.HandleOnFileDownloaded;
            }
        }
    }
}
