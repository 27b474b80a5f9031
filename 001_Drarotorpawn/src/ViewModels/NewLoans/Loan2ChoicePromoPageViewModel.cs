/*
 * Lets the user choose one promo, decide whether to spend bonuses and enter the loan amount before
 * confirmation. Each promo is a PromoItemVM that recalculates its own maximum amount and profit.
 * Every change of selection, bonus flag or amount triggers those recalculations, and then the
 * amount is validated against the selected promo's SummMin and SummMax. The view exchanges the
 * amount with this class through UpdateLoanreqAmountInput, CorrectLoanreqAmount and
 * OnLoanreqAmountChangedByInput. NextCommand re-checks the loan with the chosen promo, bonus flag
 * and amount, then opens Loan3ConfirmPageView.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Input;
using Xamarin.CommunityToolkit.ObjectModel;
using Xamarin.Forms;
using drarotor.pawn.Classes;
using drarotor.pawn.Dto.ApiModels.Promos;
using drarotor.pawn.Dto.Loans;
using drarotor.pawn.Dto.Sap;
using drarotor.pawn.Services;
using drarotor.pawn.Views.NewLoans;
using Drarotor.Pawn.Common;
using FormatUtils = Drarotor.Pawn.Common.FormatUtils;

namespace drarotor.pawn.ViewModels.NewLoans
{
    public class Loan2ChoicePromoPageViewModel : ViewModelBase
    {
        /// <summary>
        /// Item identifiers chosen on the previous page, sent again in CheckLoan and passed on to
        /// the next page.
        /// </summary>
        readonly IList<string> _ranls;
        readonly IList<PromoItemVM> _promoItems;
        /// <summary>
        /// Given to every promo's profit recalculation.
        /// </summary>
        readonly IList<SpecProfitItem> _lombardSpecProfitItems;

        PromoItemVM _selectedPromoItem;
        bool _useBonuses;

        string _loanreqAmountError;
        
        ICommand _selectItemCommand;
        ICommand _nextCommand;

        /// <summary>
        /// Assigned from outside. SelectItemCommand calls it to push the newly selected promo's
        /// maximum into the amount input.
        /// </summary>
        public Action<decimal?> UpdateLoanreqAmountInput;

        public IList<PromoItemVM> PromoItems => _promoItems;
        public PromoItemVM SelectedPromoItem
        {
            get => _selectedPromoItem;
            set => Set(ref _selectedPromoItem, value);
        }

        public bool UseBonuses
        {
            get => _useBonuses;
            // Limits are recalculated first, then profit, and validation runs last so it checks
            // the amount after both recalculations. The entered amount itself is kept.
            set => Set(ref _useBonuses, value, changedCallback: () =>
            {
                RecalcPromoItemsMaxLoanreqAmount();
                RecalcPromoItemsProfitAmount();
                ValidateLoanreqAmount();
            });
        }
        public string AllBonusesText { get; }
        public bool IsHaveBonuses { get; }
        /// <summary>
        /// Null means no amount is set. It is written by promo selection, the constructor or input
        /// from the view.
        /// </summary>
        public decimal? LoanreqAmount { get; private set; }
        public string LoanreqAmountError
        {
            get => _loanreqAmountError;
            set => Set(ref _loanreqAmountError, value);
        }

        /// <summary>
        /// With a promo selected, no validation error implies the amount has a value, so
        /// NextCommand can read LoanreqAmount.Value.
        /// </summary>
        public bool CanNext => SelectedPromoItem != null && LoanreqAmountError == null;

        public ICommand SelectItemCommand => _selectItemCommand ?? (_selectItemCommand = new Command<PromoItemVM>((item) =>
        {
            try
            {
                // Tapping the promo that is already selected leaves the amount the user typed
                // untouched.
                if (SelectedPromoItem == item)
                {
                    return;
                }
                
                // Single choice: every other promo is cleared. SelectedPromoItem is then read back
                // from the flags, so a null item leaves nothing selected.
                foreach (var i in PromoItems)
                {
                    i.IsSelected = i == item;
                }
                SelectedPromoItem = PromoItems.FirstOrDefault(i => i.IsSelected);
                // The amount resets to the new promo's maximum. For example, switching to a promo
                // whose MaxLoanreqAmount is 20000 sets 20000 and shows it in the input.
                LoanreqAmount = SelectedPromoItem?.MaxLoanreqAmount;
                
                RecalcPromoItemsProfitAmount();
                
                ValidateLoanreqAmount();
                UpdateLoanreqAmountInput.Invoke(LoanreqAmount);

                RaisePropertyChanged(nameof(CanNext));
            }
            catch (Exception)
            {
            }
        }));
        public ICommand NextCommand => _nextCommand ?? (_nextCommand = new AsyncCommand(async () =>
        {
            try
            {
                IsLoading = true;

                var response = await ClientService.CheckLoan(new()
                {
                    PartnerCode = ClientService.Data.Client.Partner,
                    Phone = ClientService.Data.Client.Phone,
                    PartnerCreditRating = ClientService.Data.ClientCover.CreditRaiting,
                    Ranls = _ranls,
                    Promo = SelectedPromoItem.RawData.Item.PromoSapCode,
                    Promocode = SelectedPromoItem.RawData.Item.Promocode,
                    UseBonuses = UseBonuses,
                    LoanreqAmount = LoanreqAmount.Value
                });

                // Stays null when the response is null, so that case only hides the loading state.
                string errorMessage = null;

                if (response != null)
                {
                    if (response.IsSuccess)
                    {
                        // On success, the response's ProfitPercent and ProfitAmount are read with
                        // .Value and passed on together with the chosen promo data, bonus flag and
                        // amount.
                        var page = new Loan3ConfirmPageView(new(_navigation, _ranls, response.Burks, response.EMinLoan, SelectedPromoItem.RawData, UseBonuses, LoanreqAmount.Value, response.ProfitPercent.Value, response.ProfitAmount.Value, response.ConditionsUrl));
                        await _navigation.PushModalAsync(page);
                    }
                    else
                    {
                        errorMessage = string.Join("\n\n", response.Messages);
                    }
                }

                if (errorMessage != null)
                {
                    await CommonFunctions.ShowPopupMessage("Ошибка", errorMessage);
                }
            }
            catch (Exception ex)
            {
                await CommonFunctions.SendErrorMessageAsync(_navigation, ex);
            }
            finally
            {
                IsLoading = false;
            }
        }));

        public Loan2ChoicePromoPageViewModel(INavigation navigation,
            IList<string> ranls,
            IList<PersonalPromoItemData> promoItems,
            IList<SpecProfitItem> lombardSpecProfitItems,
            decimal allBonuses
        ) : base(navigation)
        {
            _ranls = ranls;
            // Each promo reads the current amount through this lambda, with 0 standing for null,
            // so later edits reach it without rebuilding the list.
            _promoItems = promoItems.Select(ppid => new PromoItemVM(ppid, getLoanreqAmount: () => LoanreqAmount ?? 0)).ToList();
            _lombardSpecProfitItems = lombardSpecProfitItems;

            // The bonus count is truncated to a whole number to pick the matching word form for
            // the label.
            AllBonusesText = FormatUtils.AmountWholePart(allBonuses) + " " + StringUtils.GetNumDeclension((long)allBonuses, "бонус", "бонусов", "бонуса");
            IsHaveBonuses = allBonuses > 0;
            // Bonuses are on by default whenever the balance is positive. The setter's
            // recalculations may run here before the selection and amount exist, and the calls at
            // the end repeat them with both in place.
            UseBonuses = IsHaveBonuses;

            // The starting promo comes from the IsSelected flags already in the data, and is
            // written to the field directly.
            _selectedPromoItem = _promoItems.FirstOrDefault(i => i.IsSelected);
            LoanreqAmount = _selectedPromoItem?.MaxLoanreqAmount;
            RecalcPromoItemsMaxLoanreqAmount();
            RecalcPromoItemsProfitAmount();
            ValidateLoanreqAmount();
        }

        /// <summary>
        /// Returns true when the input can stay as it is. With a promo whose limits are 1000 and
        /// 50000, 60000 becomes 50000 and returns false, while 500 stays and returns true, leaving
        /// validation to report it. With no promo selected, any value becomes null.
        /// </summary>
        public bool CorrectLoanreqAmount(decimal? sourceLoanreqAmount, out decimal? correctedLoanreqAmount)
        {
            var sp = SelectedPromoItem;
            if (sp != null)
            {
                if (sourceLoanreqAmount.HasValue && sourceLoanreqAmount.Value >= sp.SummMin && sourceLoanreqAmount.Value > sp.SummMax)
                {
                    correctedLoanreqAmount = sp.SummMax;
                    return false;
                }
            }
            else
            {
                if (sourceLoanreqAmount.HasValue)
                {
                    correctedLoanreqAmount = null;
                    return false;
                }
            }

            correctedLoanreqAmount = sourceLoanreqAmount;
            return true;
        }
        /// <summary>
        /// Called when the user edits the amount. Only profit is recalculated here, followed by
        /// validation and CanNext.
        /// </summary>
        public void OnLoanreqAmountChangedByInput(decimal? loanreqAmount)
        {
            LoanreqAmount = loanreqAmount;
            RecalcPromoItemsProfitAmount();
            ValidateLoanreqAmount();

            RaisePropertyChanged(nameof(CanNext));
        }

        void RecalcPromoItemsMaxLoanreqAmount()
        {
            foreach (var i in PromoItems)
            {
                i.RecalcMaxLoanreqAmount(UseBonuses);
            }
        }
        void RecalcPromoItemsProfitAmount()
        {
            foreach (var i in PromoItems)
            {
                i.RecalcProfitAmount(_lombardSpecProfitItems);
            }
        }

        /// <summary>
        /// Sets an error for a missing amount, one below SummMin or one above SummMax. With no
        /// promo selected, the error is cleared.
        /// </summary>
        void ValidateLoanreqAmount()
        {
            string error = null;

            var sp = SelectedPromoItem;
            if (sp != null)
            {
                if (!LoanreqAmount.HasValue)
                {
                    error = "Введите желаемую сумму займа.";
                }
                else if (LoanreqAmount < sp.SummMin)
                {
                    error = "По данной акции минимальная сумма займа " + FormatUtils.AmountWholePart(sp.SummMin) + " руб, введите новую сумму займа или выберите другую акцию.";
                }
                else if (LoanreqAmount > sp.SummMax)
                {
                    error = "По данной акции максимальная сумма займа " + FormatUtils.AmountWholePart(sp.SummMax) + " руб, введите новую сумму займа или выберите другую акцию.";
                }
            }

            LoanreqAmountError = error;
        }
    }
}
