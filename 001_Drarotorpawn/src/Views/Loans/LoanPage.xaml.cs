/*
 * Runs a multi-step loan request page, with the user moving through the steps SelectPz, SelectSum,
 * SelectCard, Confirm and View by repeatedly invoking _nextStep. All step data lives in the
 * LoanView held in _loan, which is also the binding context of _slLoans. The page's UI state is
 * therefore changed only through that object and the error label helpers. The async step methods
 * raise IsNextStepLoading while they call ClientService, then recompute CanNext in a finally block
 * through _updateControlsToStep. After a loan is created, a background loop polls for the
 * processing loan until one appears. Download results from _downloader become local notifications.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using drarotor.pawn.Classes;
using drarotor.pawn.Dto.Loans;
using drarotor.pawn.Services;
using drarotor.pawn.ViewModels.Loans;
using System.Linq;
using drarotor.pawn.ViewModels;
using System.Threading;

namespace drarotor.pawn
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class LoanPage : ContentPage
    {
        private LoanView _loan;
        /// <summary>
        /// Polling period of the post-creation loop, in seconds; it is multiplied by 1000 before
        /// being passed to Task.Delay, so 10 gives a 10000 ms wait.
        /// </summary>
        private readonly int _loadInterval = 10;
        private Task _timer;
        /// <summary>
        /// Created only in _goToView and also used as the guard that prevents a second polling loop
        /// from starting while one exists.
        /// </summary>
        private CancellationTokenSource _token;
        private readonly int _timerInterval = 1;
        private readonly int _validateCodeLength = 5;
        /// <summary>
        /// Requested with DependencyFetchTarget.NewInstance so this page has its own downloader
        /// instance, whose OnFileDownloaded event is subscribed in the constructor.
        /// </summary>
        private IFileDownloader _downloader = DependencyService.Get<IFileDownloader>(DependencyFetchTarget.NewInstance);
        /// <summary>
        /// Generic message shown in place of server messages when a ClientService call returns null
        /// instead of a result object.
        /// </summary>
        private const string _commonError = "Ошибка при выполнении. Попробуйте позже.";
        private Task _notificationCheckTimer;
        private CancellationTokenSource _notificationCheckToken;

        public LoanPage()
        {
            // Calling _setLoanConditions with no arguments fills every displayed condition with
            // "-" and sets EMinLoan to 0, so bound labels show placeholders before any server data
            // exists. This happens before the binding context is assigned.
            InitializeComponent();

            _loan = new LoanView();
            _setLoanConditions();
            _slLoans.BindingContext = _loan;
            _loan.CanNext = false;

            // Starts with the select error row collapsed to zero height and its label hidden.
            _clearSelectPzError();
            _downloader.OnFileDownloaded += OnFileDownloaded;
        }

        private void OnFileDownloaded(object sender, DownloadEventArgs e)
        {
            var notificationManager = DependencyService.Get<INotificationService>();

            // A saved file produces a notification carrying its path; a failed save sends the same
            // category with an empty path. Both are skipped when no INotificationService is
            // registered.
            if (e.FileSaved)
            {
                if (notificationManager!=null)
                {
                    notificationManager.SendNotification("Загрузка завершена", e.FileName, NotifyTypeEnum.CategoryEvent, e.FilePath);
                }
            }
            else
            {
                if (notificationManager != null)
                {
                    notificationManager.SendNotification("Файл не загружен", e.FileName, NotifyTypeEnum.CategoryEvent, "");
                }
            }
        }

        private void _setSelectPzError(List<string> errors)
        {
            // All four rows become Auto; the clear method differs only in giving the first row a
            // fixed zero height, so this is what lets that row take space again.
            _selectSumGrid.RowDefinitions = new RowDefinitionCollection
            {
                new RowDefinition { Height = new GridLength (0, GridUnitType.Auto) },
                new RowDefinition { Height = new GridLength (0, GridUnitType.Auto) },
                new RowDefinition { Height = new GridLength (0, GridUnitType.Auto) },
                new RowDefinition { Height = new GridLength (0, GridUnitType.Auto) },
            };
            // Only the first message is shown; a null or empty list falls back to the literal
            // "Ошибка".
            _selectPzErrorSpan.Text = errors?.FirstOrDefault() ?? "Ошибка";
            _selectPzErrorLabel.IsVisible = true;
        }

        private void _clearSelectPzError()
        {
            _selectPzErrorLabel.IsVisible = false;
            _selectPzErrorSpan.Text = "";
            _selectSumGrid.RowDefinitions = new RowDefinitionCollection
            {
                new RowDefinition { Height = new GridLength (0) },
                new RowDefinition { Height = new GridLength (0, GridUnitType.Auto) },
                new RowDefinition { Height = new GridLength (0, GridUnitType.Auto) },
                new RowDefinition { Height = new GridLength (0, GridUnitType.Auto) },
            };
        }

        private void _setConfirmError(List<string> errors)
        {
            // Same pattern as the select error, but for the seven-row confirm grid: the first row
            // switches from zero height to Auto.
            _confirmGrid.RowDefinitions = new RowDefinitionCollection
            {
                new RowDefinition { Height = new GridLength (0, GridUnitType.Auto) },
                new RowDefinition { Height = new GridLength (0, GridUnitType.Auto) },
                new RowDefinition { Height = new GridLength (0, GridUnitType.Auto) },
                new RowDefinition { Height = new GridLength (0, GridUnitType.Auto) },
                new RowDefinition { Height = new GridLength (0, GridUnitType.Auto) },
                new RowDefinition { Height = new GridLength (0, GridUnitType.Auto) },
                new RowDefinition { Height = new GridLength (0, GridUnitType.Auto) },
            };
            _confirmErrorSpan.Text = errors?.FirstOrDefault() ?? "Ошибка";
            _confirmErrorLabel.IsVisible = true;
        }

        private void _clearConfirmError()
        {
            _confirmErrorLabel.IsVisible = false;
            _confirmErrorSpan.Text = "";
            // Collapses the first row back to a fixed zero height and keeps the remaining six rows
            // at Auto.
            _confirmGrid.RowDefinitions = new RowDefinitionCollection
            {
                new RowDefinition { Height = new GridLength (0) },
                new RowDefinition { Height = new GridLength (0, GridUnitType.Auto) },
                new RowDefinition { Height = new GridLength (0, GridUnitType.Auto) },
                new RowDefinition { Height = new GridLength (0, GridUnitType.Auto) },
                new RowDefinition { Height = new GridLength (0, GridUnitType.Auto) },
                new RowDefinition { Height = new GridLength (0, GridUnitType.Auto) },
                new RowDefinition { Height = new GridLength (0, GridUnitType.Auto) },
            };
        }

        private void _setConfirmSmsError(List<string> errors)
        {
            _confirmSmsErrorSpan.Text = errors?.FirstOrDefault() ?? "Ошибка";
            _confirmSmsErrorLabel.IsVisible = true;
        }

        private void _clearConfirmSmsErrorLabel()
        {
            _confirmSmsErrorLabel.IsVisible = false;
            _confirmSmsErrorSpan.Text = "";
        }

        private void _setDeleteError(List<string> errors)
        {
            _deleteErrorSpan.Text = errors?.FirstOrDefault() ?? "Ошибка";
            _deleteErrorLabel.IsVisible = true;
        }

        private void _clearDeleteError()
        {
            _deleteErrorLabel.IsVisible = false;
            _deleteErrorSpan.Text = "";
        }

        private void _setLoanConditions(
            decimal? loanRate = null,
            decimal? privLoanRate = null,
            decimal? longterm = null,
            decimal? longtermEnd = null,
            decimal? eMinLoan = null,
            DateTime? issueDate = null,
            DateTime? repaymDate = null,
            DateTime? endRepaymDate = null,
            string sgsart = null,
            string conditionsUrl = null)
        {
            // LoanRate is stored as the raw nullable number because _goToView later sends it to
            // CreateLoan (with 0 when null). The other values are converted to display strings.
            _loan.LoanRate = loanRate;
            // Formatted with N2 in the current culture, so 12.5 becomes "12.50 %" under an
            // invariant-style culture; null shows "-".
            _loan.PrivLoanRate = privLoanRate.HasValue ? $"{privLoanRate.Value.ToString("N2")} %" : "-";
            _loan.Longterm = longterm.HasValue ? longterm.Value.ToString() : "-";
            _loan.LongtermEnd = longtermEnd.HasValue ? longtermEnd.Value.ToString() : "-";
            _loan.IssueDate = issueDate.HasValue ? issueDate.Value.ToString("dd.MM.yyyy") : "-";
            _loan.RepaymDate = repaymDate.HasValue ? repaymDate.Value.ToString("dd.MM.yyyy") : "-";
            _loan.EndRepaymDate = endRepaymDate.HasValue ? endRepaymDate.Value.ToString("dd.MM.yyyy") : "-";
            _loan.Sgsart = sgsart ?? "-";
            _loan.ConditionsUrl = conditionsUrl;
            _loan.EMinLoan = eMinLoan ?? 0;
            // Uses the WishPrice already in _loan, so it must be called after the sum is chosen.
            // For example, WishPrice 10000 and loanRate 0.5 give 10000 * 0.5 / 100 = 50, shown as
            // "50.00 ₽".
            _loan.SumPerDate = loanRate.HasValue ? $"{(_loan.WishPrice * loanRate.Value / 100).ToString("N2")} ₽" : "-";
        }

        private void _updateControlsToStep()
        {
            // Steps not listed here, such as View, leave CanNext unchanged.
            switch (_loan.LoanStepType)
            {
                case LoanStepTypeEnum.SelectPz:
                    // Next is enabled on the item step only when at least one item in any ticket
                    // is marked IsSelect.
                    _loan.CanNext = _loan.LoanTickets.SelectMany(c => c.Items.Where(cc => cc.IsSelect).Select(cc => cc)).Count() > 0;
                    break;
                case LoanStepTypeEnum.SelectSum:
                    _loan.CanNext = true;
                    break;
                case LoanStepTypeEnum.Confirm:
                    _loan.CanNext = _loan.IsApproved;
                    break;
                case LoanStepTypeEnum.SelectCard:
                    _loan.CanNext = _loan.PartnerCards.Any(c => c.IsSelect);
                    break;
            }
        }

        private async Task _goToSelectCard()
        {
            try
            {
                // Disabling Next while the calls run blocks a second tap; the finally block
                // restores both flags even if a call throws.
                _loan.IsNextStepLoading = true;
                _loan.CanNext = false;
                // This is a deferred LINQ query, evaluated again on each use, so FirstOrDefault
                // and the later Ranl projection both read the current IsSelect flags.
                var selectedItems = _loan.LoanTickets.SelectMany(c => c.Items.Where(cc => cc.IsSelect).Select(cc => cc));
                var selectedItem = selectedItems.FirstOrDefault();
                if (selectedItem!=null)
                {
                    // The ticket set is loaded lazily because the Bukrs lookup below reads
                    // ActiveTickets from it.
                    if (ClientService.Data.TicketSet == null)
                    {
                        await ClientService.GetTickets();
                    }
                    // Conditions are requested for the first selected item only; its Sgsart is
                    // compared case-insensitively to "LT3" to produce the boolean argument. Bukrs
                    // comes from the active ticket whose SecNumb equals the item's TicketSecNumb.
                    var response = await ClientService.GetLoanConditions(ClientService.Data.Client.Partner, selectedItem.Rldepo, selectedItem.Sgsart?.ToUpper() == "LT3", _loan.WishPrice,
                        ClientService.Data.TicketSet.ActiveTickets.FirstOrDefault(a => a.SecNumb.Equals(selectedItem.TicketSecNumb)).Bukrs);
                    _setLoanConditions(
                        response?.LoanRate,
                        response?.PrivLoanRate,
                        response?.Longterm,
                        response?.LongtermEnd,
                        response?.EMinloan,
                        response?.IssueDate,
                        response?.RepaymDate,
                        response?.EndRepaymDate,
                        response?.Sgsart,
                        response?.ConditionsUrl);
                }              
                // CheckTickets runs even when no item is selected, sending the wish price, the
                // EMinLoan just set and the Ranl of every selected item.
                var result = await ClientService.CheckTickets(ClientService.Data.Client.Partner, _loan.WishPrice, _loan.EMinLoan, selectedItems.Select(c=>c.Ranl));
                if (result != null)
                {
                    if (result.IsSuccess)
                    {
                        if (selectedItem != null)
                        {
                            // Cards are emptied before the step changes, so the card step does not
                            // briefly show an earlier list while GetPartnerCards is awaited.
                            _loan.SetPartnerCards(new List<PartnerCardView>());
                            _loan.LoanStepType = LoanStepTypeEnum.SelectCard;
                            var partnerCards = await ClientService.GetPartnerCards(ClientService.Data.Client.Partner);
                            _loan.SetPartnerCards(partnerCards);
                            if (_loan.PartnerCards.FirstOrDefault() != null)
                            {
                                // The first card is preselected, so when the finally block
                                // recomputes CanNext, the card step is already enabled if any card
                                // exists.
                                _loan.PartnerCards.FirstOrDefault().IsSelect = true;
                            }
                            _loan.SelectCardChanged();
                        }
                    }
                    else
                    {
                        _setSelectPzError(result.Messages);
                    }
                }
                else
                {
                    _setSelectPzError(new List<string> { _commonError });
                }
            }
            finally
            {
                _loan.IsNextStepLoading = false;
                _updateControlsToStep();
            }
        }

        private async Task _getCancelReasons()
        {
            var response = await ClientService.GetCancelReasons();
            // A null response passes null to SetCancelReasons.
            _loan.SetCancelReasons(response?.CancelReasons);
        }

        private void _setCreatedLoanInfo(LoanDto value)
        {
            // A null loan leaves the previously shown created-loan fields unchanged.
            if (value != null)
            {
                _loan.CreatedLoanDate = value.RequestDateCr.ToString("dd.MM.yyyy");
                _loan.CreatedLoanSecNum = value.NewSecnumb;
                _loan.CreatedLoanRequestNumber = value.RequestNumber;
            }
        }

        private async Task _goToView()
        {
            try
            {
                _loan.IsNextStepLoading = true;
                var partner = ClientService.Data.Client.Partner;
                // Collects the Ranl of every selected item across all tickets, which is the same
                // set that CheckTickets validated in _goToSelectCard.
                var ranls = _loan.LoanTickets.SelectMany(c => c.Items.Where(cc=>cc.IsSelect).Select(cc=>cc.Ranl)).ToList();
                var price = _loan.WishPrice;
                var rateNumb = _loan.LoanRate ?? 0;
                var sumBalance = _loan.EMinLoan;
                // An empty string is always sent as the partner number. The card is the first
                // selected PartnerCardView, or null when none is selected.
                var partnerNumber = "";
                var promocode = _loan.Promocode;
                var card = _loan.PartnerCards?.Where(c => c.IsSelect)?.FirstOrDefault();
                var result = await ClientService.CreateLoan(partner, ranls, price, rateNumb, sumBalance, partnerNumber, promocode, null, card);
                if ((result != null))
                {
                    if (result.IsSuccess)
                    {
                        // Cancel reasons are loaded before switching to View, so the View step
                        // already has them when it appears.
                        await _getCancelReasons();
                        _loan.LoanCreating = true;
                        _loan.LoanStepType = LoanStepTypeEnum.View;
                        // The polling loop starts only when no token exists, so a repeated
                        // successful call does not start a second loop.
                        if (_token == null)
                        {                            
                            _token = new CancellationTokenSource();
                            _timer = Task.Run(async () =>
                            {
                                // The loop ends when the token is cancelled or set to null.
                                // Otherwise it waits _loadInterval seconds and then asks for loans
                                // in Processing status.
                                while (_token?.IsCancellationRequested == false)
                                {
                                    try
                                    {
                                        if (_token != null)
                                        {
                                            // Passing the token lets the wait end early;
                                            // cancellation raises OperationCanceledException,
                                            // which the catch below turns into a return.
                                            await Task.Delay(_loadInterval * 1000, _token.Token);
                                            var loans = await ClientService.GetLoans(ClientService.Data.Client.Partner, null, null, null, LoanStatusEnum.Processing);
                                            LoanDto response = null;
                                            if (loans != null)
                                            {
                                                // The first processing loan is taken as the one just
                                                // created. While none is returned, LoanCreating
                                                // stays true and the loop tries again on the next
                                                // pass.
                                                response = loans.FirstOrDefault();
                                            }
                                            if (response != null)
                                            {
                                                _setCreatedLoanInfo(response);
                                                _loan.LoanCreating = false;
                                                // Calling _stopTimer after the loan info is filled
                                                // ends the polling once a loan is found.
                                                _stopTimer();
                                            }
                                        }
                                        else
                                        {
                                            return;
                                        }
                                    }
                                    catch (OperationCanceledException)
                                    {
                                        return;
                                    }
                                }
                            });
                        }
                    }
                    else
                    {
                        // A failed creation keeps the page on Confirm and shows the server's first
                        // message in the confirm grid.
                        _setConfirmError(result.Messages);
                    }
                }
                else
                {
                    _setConfirmError(new List<string> { _commonError });
                }
            }
            finally
            {
                _loan.IsNextStepLoading = false;
                _updateControlsToStep();
            }
        }
        private async Task _goToConfirm()
        {
            // Approval is reset each time the Confirm step is entered, so CanNext is false there
            // until IsApproved is set again.
            _loan.IsApproved = false;
            _loan.LoanStepType = LoanStepTypeEnum.Confirm;
            _updateControlsToStep();
        }

        private async Task _nextStep()
        {
            // Errors from any earlier attempt are cleared before the step changes, so a message
            // from a failed try does not stay visible after the next one.
            _clearSelectPzError();
            _clearConfirmError();
            _clearConfirmSmsErrorLabel();

            switch (_loan.LoanStepType)
            {
                // Moving from item selection to the sum step makes no server call. The later steps
                // each await their own method, which handles loading flags and errors.
                case LoanStepTypeEnum.SelectPz:
                    _loan.LoanStepType = LoanStepTypeEnum.SelectSum;
                    break;
                case LoanStepTypeEnum.SelectSum:
                    await _goToSelectCard();
                    break;
                case LoanStepTypeEnum.Confirm:
                    await _goToView();
                    break;
                case LoanStepTypeEnum.SelectCard:
                    await _goToConfirm();
                    break;
            }
        }
    }
}
