/*
 * Runs the loan page: it loads the client's pawn tickets, lets the user pick ticket items, and
 * keeps a requested loan sum within the total those items allow. All loan state lives in the
 * single `_loanModel`: its sum, promo state, promocode, rates and promo prices. Selection,
 * promocode and confirm commands all read and write it, and the confirm page receives it. Confirm
 * fetches loan conditions for the first selected item, applies any automatic promotion, then
 * checks the tickets before opening the confirm page. Applying a promocode checks the tickets
 * first, then replaces the item prices used for the maximum sum until the promocode is reset.
 */
using Rg.Plugins.Popup.Services;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Globalization;
using System.Linq;
using System.Threading.Tasks;
using Xamarin.Forms;
using drarotor.pawn.Classes;
using drarotor.pawn.Dto.Loans;
using drarotor.pawn.Dto.Mobile;
using drarotor.pawn.Infrastructure;
using drarotor.pawn.Models;
using drarotor.pawn.Services;
using Command = drarotor.pawn.Infrastructure.Command;

namespace drarotor.pawn.ViewModels.Loans
{
    public class LoanPageViewModel : ViewModelBase
    {
        private readonly INavigation _navigation;
        private Command _loadLoans;
        private Command _selectLoanItem;
        private Command _applyPromo;
        private Command _confirm;
        private Command _showImage;
        private bool _canConfirm;
        private bool _isLoading;
        /// <summary>
        /// Becomes true only after a promocode is accepted in `ApplyPromoAsync`, and
        /// `CancelPromocode` clears it; while it is true, `CanChangePromo` stays false.
        /// </summary>
        private bool _promoApplied;
        private bool _canChangePromo;
        private string _promoButtonDescription;

        /// <summary>
        /// Upper bound for `RequiredLoanSum`: every write to the required sum is clamped against
        /// this value, so it must be updated first.
        /// </summary>
        private decimal _maxAvailableLoanSum;

        /// <summary>
        /// Created once in `Initialize`; it is the single store for the loan sum, promocode, promo
        /// state, rates and promo prices read by every command here.
        /// </summary>
        private LoanModel _loanModel;

        /// <summary>
        /// Holds the photo and info records last fetched for one ticket number, and is replaced
        /// when another ticket's item is shown.
        /// </summary>
        private List<TicketInfoView> _ticketInfos;

        public LoanPageViewModel(INavigation navigation)
        {
            _navigation = navigation;
            Initialize();
        }

        public ObservableCollection<LoanTicketView> Loans { get; set; }

        public ObservableCollection<LoanTicketItemView> SelectedLoanItems { get; set; }

        public bool CanConfirm
        {
            get => _canConfirm;
            set => Set(ref _canConfirm, value);
        }

        public bool IsLoading
        {
            get => _isLoading;
            set => Set(ref _isLoading, value);
        }

        public decimal RequiredLoanSum
        {
            get => _loanModel.LoanSum;
            set
            {
                // `ValidateRequiredSum` clamps the value to the range from 0 to
                // `MaxAvailableLoanSum` and drops the fraction, so with a maximum of 5000 an input
                // of 7000.9 becomes 5000 and 1234.7 becomes 1234.
                int newValue = ValidateRequiredSum(value);
                if (newValue != _loanModel.LoanSum)
                {
                    _loanModel.LoanSum = newValue;
                    OnPropertyChanged(nameof(RequiredLoanSum));
                }
                // Raised even when the sum did not change, so a bound entry showing an
                // out-of-range or fractional value is refreshed to the clamped number.
                OnPropertyChanged(nameof(RequiredLoanSumText));
            }
        }

        public string RequiredLoanSumText
        {
            get => RequiredLoanSum.ToString();
            set
            {
                string val = value;
                if (string.IsNullOrWhiteSpace(val))
                {
                    val = "0";
                }
                // `NumberStyles.None` accepts only plain digits, so "-5", " 12" or "12.5" fail to
                // parse; blank input counts as 0.
                if (uint.TryParse(val, NumberStyles.None, FormatUtils.FormatInfo, out var intValue) && RequiredLoanSum != intValue)
                {
                    RequiredLoanSum = intValue;
                }
                else
                {
                    // A failed parse or an unchanged value leaves the sum as it was and re-raises
                    // the text, so the entry reverts to the current sum.
                    OnPropertyChanged(nameof(RequiredLoanSumText));
                }
            }
        }

        public bool CanChangePromo
        {
            get => _canChangePromo;
            set => Set(ref _canChangePromo, value);
        }

        public decimal MaxAvailableLoanSum
        {
            get => _maxAvailableLoanSum;
            set
            {
                // The integer view is re-announced only when `Set` returns true, which avoids
                // spurious notifications for an equal value.
                if (Set(ref _maxAvailableLoanSum, value))
                {
                    OnPropertyChanged(nameof(MaxAvailableLoanSumInteger));
                }
            }
        }

        public int MaxAvailableLoanSumInteger
        {
            // The cast drops any fraction, so 5500.75 is shown as 5500.
            get => (int)MaxAvailableLoanSum;
            set => MaxAvailableLoanSum = value;
        }

        public string Promocode
        {
            get => _loanModel.Promocode;
            set
            {
                _loanModel.Promocode = value;
                OnPropertyChanged(nameof(Promocode));
            }
        }

        public string PromoButtonDescription 
        {
            get => _promoButtonDescription;
            set => Set(ref _promoButtonDescription, value);
        }

        public NavigateBackCommand NavigateBack { get; set; }

        public Command LoadLoans => _loadLoans ??= new Command(async obj =>
        {
            try
            {
                // The collection is created on first use and then cleared, so reloading replaces
                // the list instead of appending to it.
                Loans ??= new ObservableCollection<LoanTicketView>();
                Loans.Clear();
                IsLoading = true;
                try
                {
                    foreach (LoanTicketView loan in await GetLoansDataAsync())
                    {
                        Loans.Add(loan);
                    }
                }
                finally
                {
                    // Runs in `finally` so the loading flag is reset when the fetch throws; the
                    // outer `catch` then reports the exception.
                    IsLoading = false;
                }


            }
            catch (Exception e)
            {
                await CommonFunctions.SendErrorMessageAsync(_navigation, e);
            }
        });

        public Command SelectLoanItem => _selectLoanItem ??= new Command(obj =>
        {
            if (obj is LoanTicketItemView item)
            {
                // Each tap flips the item's selection; the page sums are then rebuilt from all
                // selected items across every ticket.
                item.IsSelect = !item.IsSelect;
                bool isAnyLoansExists = IsAnyLoansExists();
                if (isAnyLoansExists)
                {
                    // The maximum is set before the required sum because the required-sum setter
                    // clamps against it; for selected items costing 3000 and 2500 both become
                    // 5500.
                    MaxAvailableLoanSum = GetSelectedLoanItems().Sum(i => i.CostA);
                    RequiredLoanSum = MaxAvailableLoanSum;
                }
                else
                {
                    // With nothing selected, both sums drop to 0 and any entered or applied
                    // promocode is reset.
                    RequiredLoanSum = 0m;
                    MaxAvailableLoanSum = RequiredLoanSum;

                    if (_promoApplied || !string.IsNullOrEmpty(Promocode))
                    {
                        CancelPromocode();
                    }
                }
                CanConfirm = isAnyLoansExists;
                // The promocode can be edited only while something is selected and no promocode
                // has been accepted.
                CanChangePromo = CanConfirm && !_promoApplied;
            }
        });

        /// <summary>
        /// Toggles between applying and resetting the promocode; the `canExecute` check requires a
        /// selected item and a non-empty promocode.
        /// </summary>
        public Command ApplyPromo => _applyPromo ??= new Command(
            async obj =>
            {
                try
                {
                    await ApplyPromoAsync();
                }
                catch (Exception e)
                {
                    await CommonFunctions.SendErrorMessageAsync(_navigation, e);
                }
            },
            canExecute => { return IsAnyLoansExists() && !string.IsNullOrEmpty(Promocode); }
        );

        public Command Confirm => _confirm ??= new Command(async obj =>
            {
                try
                {
                    // The confirm page opens only when `CheckTicketsAsync` returns true, and it
                    // receives `_loanModel` as that method left it.
                    if (await CheckTicketsAsync())
                    {
                        await _navigation.PushModalAsync(new LoanConfirmPage(new LoanConfirmPageViewModel(_navigation, _loanModel, GetSelectedLoanItems())));
                    }
                }
                catch (Exception e)
                {
                    await CommonFunctions.SendErrorMessageAsync(_navigation, e);
                }
            }
            );

        public Command ShowImage => _showImage ??= new Command(async obj =>
        {
            try
            {
                if (obj is LoanTicketItemView itemView)
                {
                    // The fetch happens when nothing is cached or the cache holds no record with
                    // this item's ticket number, so items of the same ticket reuse one request.
                    if (_ticketInfos?.Any(r => r.SecNumb.Equals(itemView.TicketSecNumb)) != true)
                    {
                        var data = await ClientService.GetZbPhotoAndInfo(itemView.TicketSecNumb, null);
                        _ticketInfos = data.ToList();
                    }

                    // The record is matched by `Ranl`, and no popup opens when the fetched data
                    // lacks this item.
                    TicketInfoView ticketInfo = _ticketInfos.FirstOrDefault(r => r.Ranl == itemView.Ranl);
                    if (ticketInfo != null)
                    {
                        await PopupNavigation.Instance.PushAsync(new ImagePopup(ticketInfo.ImgView), true);
                    }
                }
            }
            catch (Exception e)
            {
                await CommonFunctions.SendErrorMessageAsync(_navigation, e);
            }
        });

        private void Initialize()
        {
            _loanModel = new LoanModel();
            NavigateBack = new NavigateBackCommand(_navigation);
            // The load command is started from the constructor, so the ticket list is requested as
            // soon as the view model exists.
            LoadLoans.Execute(null);
            SetPromoButtonDescription(_loanModel.PromoState);
        }

        private async Task<bool> CheckTicketsAsync()
        {
            bool result = false;
            try
            {
                IsLoading = true;
                // `CanNextStep` also clamps `_loanModel.LoanSum` to the maximum, so the sums sent
                // below never exceed it; the client's partner code must be non-empty.
                if (CanNextStep() && !string.IsNullOrEmpty(ClientService.Data.Client.Partner))
                {
                    // Only the first selected item supplies the ticket number, deposit type and
                    // tech flag used for the conditions and the promotion.
                    LoanTicketItemView selectedItem = GetSelectedLoanItems()?.FirstOrDefault();
                    if (selectedItem != null)
                    {
                        await SetLoanConditionsAsync(selectedItem);
                        bool promoError = false;
                        // Skipped when a promocode is in effect, so the promocode rate set by
                        // `ApplyPromoAsync` is kept; otherwise the server chooses a promotion for
                        // the current sum.
                        if (_loanModel.PromoState != PromoStateEnum.Promocode)
                        {
                            var res = await ClientService.ApplyPromo(
                                new MobileApplyPromoRequestDto
                                {
                                    IsPens = ClientService.Data.Client.IsPens,
                                    LoanRate = _loanModel.LoanRate,
                                    LoanSum = RequiredLoanSum > MaxAvailableLoanSum ? MaxAvailableLoanSum : RequiredLoanSum,
                                    IsTech = selectedItem.IsTech,
                                    PartnerCode = ClientService.Data.Client.Partner,
                                    Promocode = Promocode,
                                    PromoState = _loanModel.PromoState
                                });
                            if (res != null)
                            {
                                _loanModel.LoanRate = res.ResultLoan;
                                _loanModel.PrivLoanRate = res.ResultLoan;
                                _loanModel.Promo = res.Promo;
                                _loanModel.PromoState = res.PromoState;
                                // The daily amount is the sum times the percent rate over 100; for
                                // example, 10000 at a rate of 0.5 gives 50.
                                _loanModel.SumPerDate = _loanModel.LoanSum * _loanModel.LoanRate / 100;
                                // When the resulting state is anything other than a promocode, the
                                // stored promocode text is cleared.
                                if (_loanModel.PromoState != PromoStateEnum.Promocode)
                                {
                                    _loanModel.Promocode = "";
                                }
                            }
                            else
                            {
                                // A null reply stops the flow here: the tickets are not checked
                                // and the method returns false.
                                promoError = true;
                                await PopupNavigation.Instance.PushAsync(new NotificationPopup("Ошибка", "Произошла ошибка при применении акции"), true);
                            }
                        }

                        if (!promoError)
                        {
                            // The server check covers the clamped sum, the minimum loan from the
                            // conditions and the `Ranl` of every selected item.
                            var checkResult = await ClientService.CheckTickets(ClientService.Data.Client.Partner, _loanModel.LoanSum,
                                _loanModel.EMinLoan, GetSelectedLoanItems().Select(c => c.Ranl).ToList());
                            if (checkResult != null)
                            {
                                if (checkResult.IsSuccess)
                                {
                                    result = true;
                                }
                                else
                                {
                                    // The server's messages are shown separated by blank lines,
                                    // and the result stays false.
                                    await PopupNavigation.Instance.PushAsync(new NotificationPopup("Ошибка", string.Join("\n\n", checkResult.Messages)), true);
                                }
                            }
                            else
                            {
                                await PopupNavigation.Instance.PushAsync(new NotificationPopup("Ошибка", CommonFunctions.DefaultErrorMessage), true);
                            }
                        }
                    }
                }
            }
            finally
            {
                IsLoading = false;
            }
            return result;
        }

        private async Task ApplyPromoAsync()
        {
            // While a promocode is active, the same command resets it instead.
            if (_loanModel.PromoState == PromoStateEnum.Promocode)
            {
                CancelPromocode();
            }
            else
            {
                try
                {
                    IsLoading = true;
                    // `CanApplyPromo` requires a valid step and non-empty promocode text, and as a
                    // side effect clamps the loan sum to the maximum.
                    if (CanApplyPromo() && !string.IsNullOrEmpty(ClientService.Data.Client.Partner))
                    {
                        // The selected tickets must pass the server check before the promocode is
                        // sent.
                        var checkResult = await ClientService.CheckTickets(ClientService.Data.Client.Partner, _loanModel.LoanSum,
                            _loanModel.EMinLoan, GetSelectedLoanItems().Select(c => c.Ranl).ToList());
                        if (checkResult != null)
                        {
                            if (checkResult.IsSuccess)
                            {
                                LoanTicketItemView selectedItem = GetSelectedLoanItems()?.FirstOrDefault();
                                if (selectedItem != null && _loanModel.PromoState != PromoStateEnum.Promocode)
                                {
                                    // The promocode request uses the first selected item's tech
                                    // flag and the current rate and sum.
                                    var promoResult = await ClientService.ApplyPromocode(
                                        new MobileApplyPromocodeRequestDto
                                        {
                                            LoanRate = _loanModel.LoanRate,
                                            LoanSum = _loanModel.LoanSum,
                                            IsTech = selectedItem.IsTech,
                                            PartnerCode = ClientService.Data.Client.Partner,
                                            Promocode = _loanModel.Promocode,
                                            PromoState = _loanModel.PromoState
                                        });
                                    if (promoResult != null)
                                    {
                                        if (promoResult.IsSuccess)
                                        {
                                            _loanModel.LoanRate = promoResult.ResultLoan;
                                            _loanModel.PrivLoanRate = promoResult.ResultLoan;
                                            _loanModel.Promo = "";
                                            _loanModel.PromoState = promoResult.PromoState;
                                            _loanModel.SumPerDate = _loanModel.LoanSum * _loanModel.LoanRate / 100;
                                            // `CostA` from the reply is stored as prices keyed by
                                            // `Ranl`; `GetSelectedItemsSum` now reads it because
                                            // the state has become the promocode state.
                                            _loanModel.PromoPrices = promoResult.CostA;
                                            // The maximum is set first and the required sum is
                                            // then capped by it; for example, promo prices
                                            // totalling 4800 cut a sum of 5000 down to 4800.
                                            int maxLoanSum = GetSelectedItemsSum();
                                            MaxAvailableLoanSum = maxLoanSum;
                                            RequiredLoanSum = _loanModel.LoanSum > maxLoanSum ? maxLoanSum : _loanModel.LoanSum;
                                            // Marking the promocode as accepted locks it against
                                            // editing until a reset.
                                            _promoApplied = true;
                                            SetPromoButtonDescription(_loanModel.PromoState);
                                            CanChangePromo = CanConfirm && !_promoApplied;
                                        }
                                        else
                                        {
                                            await PopupNavigation.Instance.PushAsync(new NotificationPopup("Ошибка",
                                                promoResult.Messages.Any() ? string.Join("\n\n", promoResult.Messages) : "Произошла ошибка при применении промокода"), true);
                                        }
                                    }
                                    else
                                    {
                                        await PopupNavigation.Instance.PushAsync(new NotificationPopup("Ошибка", "Произошла ошибка при применении промокода"), true);
                                    }
                                }
                            }
                            else
                            {
                                await PopupNavigation.Instance.PushAsync(new NotificationPopup("Ошибка", string.Join("\n\n", checkResult.Messages)), true);
                            }
                        }
                    }
                }
                finally
                {
                    IsLoading = false;
                }
            }
        }

        private async Task<IEnumerable<LoanTicketView>> GetLoansDataAsync()
        {
            return await ClientService.GetLoanTickets(ClientService.Data.Client.Partner, ClientService.Data.Client.Phone);
        }

        private async Task SetLoanConditionsAsync(LoanTicketItemView selectedItem)
        {
            // Tickets are fetched only when no ticket set has been loaded yet.
            if (ClientService.Data.TicketSet == null)
            {
                await ClientService.GetTickets();
            }
            // The company code comes from the active ticket whose number matches the selected
            // item.
            _loanModel.Bukrs = ClientService.Data.TicketSet.ActiveTickets.FirstOrDefault(a => a.SecNumb.Equals(selectedItem.TicketSecNumb)).Bukrs;
            var additionalInfo = await ClientService.GetLoanConditions(
                ClientService.Data.Client.Partner,
                selectedItem.Rldepo,
                selectedItem.IsTech,
                _loanModel.LoanSum,
                _loanModel.Bukrs);
            _loanModel.RepaymDate = additionalInfo.RepaymDate;
            _loanModel.EndRepaymDate = additionalInfo.EndRepaymDate;
            _loanModel.Longterm = additionalInfo.Longterm;
            _loanModel.LongtermEnd = additionalInfo.LongtermEnd;
            _loanModel.ConditionsUrl = additionalInfo.ConditionsUrl;
            // A missing minimum loan is stored as 0.
            _loanModel.EMinLoan = additionalInfo.EMinloan ?? 0;
            // The rate from the conditions is applied only when no promocode is active, so an
            // accepted promocode rate is not overwritten.
            if (_loanModel.PromoState != PromoStateEnum.Promocode)
            {
                _loanModel.LoanRate = additionalInfo.LoanRate ?? 0;
                _loanModel.PrivLoanRate = additionalInfo.LoanRate ?? 0;
                _loanModel.SumPerDate = _loanModel.LoanSum * _loanModel.LoanRate / 100;
            }
        }

        /// <summary>
        /// The check yields true only when tickets are loaded and at least one item is selected;
        /// `== true` turns a null list into false.
        /// </summary>
        private bool IsAnyLoansExists() => Loans?.SelectMany(l => l.Items).Where(i => i.IsSelect).Any() == true;

        private bool CanNextStep()
        {
            // This clamps the stored sum to the maximum and drops any fraction before validating
            // it, so even a failed check changes `_loanModel.LoanSum`.
            _loanModel.LoanSum = (int)(_loanModel.LoanSum > MaxAvailableLoanSum ? MaxAvailableLoanSum : _loanModel.LoanSum);
            if (!IsAnyLoansExists())
            {
                return false;
            }
            // A zero sum fails, which happens after every selection is cleared.
            if (_loanModel.LoanSum <= 0)
            {
                return false;
            }

            // The sum must also fit the selected items' value; under a promocode that value comes
            // from the promo prices and can be lower than `MaxAvailableLoanSum`.
            int maxAvailableLoanSum = GetSelectedItemsSum();

            return _loanModel.LoanSum <= maxAvailableLoanSum;
        }

        private bool CanApplyPromo()
        {
            return CanNextStep()
                && !string.IsNullOrEmpty(_loanModel.Promocode);
        }

        /// <summary>
        /// The result is never null, and because it is a deferred query, each enumeration reflects
        /// the current `IsSelect` flags.
        /// </summary>
        private IEnumerable<LoanTicketItemView> GetSelectedLoanItems() => Loans?.SelectMany(l => l.Items).Where(i => i.IsSelect) ?? new List<LoanTicketItemView>();

        private int GetSelectedItemsSum()
        {
            int maxAvailableLoanSum = 0;
            if (IsAnyLoansExists())
            {
                // Without an active promocode, the total is the selected items' `CostA`.
                if (_loanModel.PromoState != PromoStateEnum.Promocode)
                {
                    maxAvailableLoanSum = (int)GetSelectedLoanItems().Sum(c => c.CostA);
                }
                else
                {
                    // With a promocode, only the promo prices whose key is a selected `Ranl`
                    // count; for example, selected A and B with prices {A: 1200.5, B: 800, C: 500}
                    // give 2000.5, truncated to 2000.
                    var ranls = GetSelectedLoanItems().Select(i => i.Ranl).ToList();
                    maxAvailableLoanSum = (int)_loanModel.PromoPrices.Where(c => ranls.Contains(c.Key)).Sum(c => c.Value);
                }
            }

            return maxAvailableLoanSum;
        }

        private void CancelPromocode()
        {
            _promoApplied = false;
            _loanModel.PromoState = PromoStateEnum.None;
            _loanModel.Promocode = "";
            // Clearing the promo prices and setting the state to None makes `GetSelectedItemsSum`
            // use `CostA` again.
            _loanModel.PromoPrices.Clear();
            CanChangePromo = CanConfirm && !_promoApplied;
            SetPromoButtonDescription(_loanModel.PromoState);
        }

        private int ValidateRequiredSum(decimal value)
        {
            // A negative value, reachable only when the maximum itself is negative, becomes 0.
            decimal result = value > MaxAvailableLoanSum ? MaxAvailableLoanSum : value;
            if (result < 0)
            {
                result = default;
            }

            return (int)result;
        }

        private void SetPromoButtonDescription(PromoStateEnum promoState)
        {
            // Only the None state gets the apply caption; any other promo state, including one
            // chosen by the server, gets the reset caption.
            if (promoState == PromoStateEnum.None)
            {
                PromoButtonDescription = "Применить";
            }
            else
            {
                PromoButtonDescription = "Сбросить";
            }
        }
    }
}
