/*
 * Lets the user pick pawned items for a new loan, apply or drop a promocode, and continue to the
 * promo choice step. The constructor wraps each ticket DTO in a LoanTicketVM, and those view
 * models hold every item's selection flag. Selecting an item or changing the promocode recomputes
 * MaxLoanreqAmount from the selected items' CostA, and change callbacks refresh the properties
 * derived from it. NextCommand sends the selected item identifiers and any applied promocode to
 * ClientService.CheckLoan. On success it opens Loan2ChoicePromoPageView with the response data.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Input;
using Xamarin.CommunityToolkit.ObjectModel;
using Xamarin.Forms;
using drarotor.pawn.Classes;
using drarotor.pawn.Dto.Loans;
using drarotor.pawn.Dto.Mobile;
using drarotor.pawn.Dto.Sap;
using drarotor.pawn.Services;
using drarotor.pawn.Views.NewLoans;
using Drarotor.Pawn.Common;
using FormatUtils = Drarotor.Pawn.Common.FormatUtils;

namespace drarotor.pawn.ViewModels.NewLoans
{
    public class Loan1ChoiceItemsPageViewModel : ViewModelBase
    {
        /// <summary>
        /// Whole-rouble sum of CostA over the selected items, so zero when nothing is selected.
        /// </summary>
        decimal _maxLoanreqAmount;

        string _promocode;
        /// <summary>
        /// Null means no promocode is applied. Otherwise it holds the price map returned by
        /// ApplyPromocode2, and every promocode flag and the button text derive from this null
        /// check.
        /// </summary>
        IDictionary<string, decimal> _promocodePrices;

        ICommand _selectItemCommand;
        ICommand _showItemImageCommand;
        ICommand _applyOrCancelPromocodeCommand;
        ICommand _nextCommand;

        public IList<LoanTicketVM> Tickets { get; }

        public decimal MaxLoanreqAmount
        {
            get => _maxLoanreqAmount;
            // The setter is private and is written only by the two recomputations below. The
            // callback re-raises the formatted strings and CanNext because bindings cannot see
            // that those depend on this value.
            private set => Set(ref _maxLoanreqAmount, value, changedCallback: () =>
            {
                RaisePropertiesChanged
                (
                    nameof(MaxLoanreqAmountDisplayWholePart),
                    nameof(MaxLoanreqAmountDisplayWithCurrency),
                    nameof(CanNext)
                );
            });
        }

        public string MaxLoanreqAmountDisplayWholePart => FormatUtils.AmountWholePart(MaxLoanreqAmount);
        public string MaxLoanreqAmountDisplayWithCurrency => MaxLoanreqAmountDisplayWholePart + " ₽";

        public string Promocode
        {
            get => _promocode;
            // Typing a code changes whether the apply button is enabled, so both apply flags are
            // re-raised.
            set => Set(ref _promocode, value, changedCallback: () => RaisePropertiesChanged(nameof(CanApplyPromocode), nameof(CanApplyOrCancelPromocode)));
        }

        public IDictionary<string, decimal> PromocodePrices
        {
            get => _promocodePrices;
            // Applying or cancelling flips every derived promocode flag at once, so all of them
            // are re-raised together.
            private set => Set(ref _promocodePrices, value, changedCallback: () =>
            {
                RaisePropertiesChanged
                (
                    nameof(IsNotPromocodeApplied), nameof(IsPromocodeApplied),
                    nameof(CanApplyPromocode), nameof(CanCancelPromocode), nameof(CanApplyOrCancelPromocode),
                    nameof(PromocodeBtnText)
                );
            });
        }
        public bool IsNotPromocodeApplied => PromocodePrices == null;
        public bool IsPromocodeApplied => PromocodePrices != null;
        /// <summary>
        /// Applying needs non-blank text and no code already applied. Once a code is applied the
        /// same button only cancels, whatever the text says.
        /// </summary>
        public bool CanApplyPromocode => IsNotPromocodeApplied && !string.IsNullOrWhiteSpace(Promocode);
        public bool CanCancelPromocode => IsPromocodeApplied;
        public bool CanApplyOrCancelPromocode => CanApplyPromocode || CanCancelPromocode;
        public string PromocodeBtnText => IsPromocodeApplied ? "Сбросить" : "Применить";

        /// <summary>
        /// Both conditions must hold. For example, selected items whose CostA adds up to 0.90
        /// truncate to 0, so Next stays disabled.
        /// </summary>
        public bool CanNext => MaxLoanreqAmount > default(decimal) && Tickets.Any(t => t.Items.Any(i => i.IsSelected));

        public ICommand SelectItemCommand => _selectItemCommand ?? (_selectItemCommand = new AsyncCommand<LoanTicketItemVM>(async item =>
        {
            // An item is toggled only when OnlinePayValid is exactly "1". Otherwise the server's
            // TextForClient is shown, or the fallback text if it is blank.
            if (item.RawItem.OnlinePayValid != "1") // Предмет не доступен для выбора
            {
                var errorMsg = !string.IsNullOrWhiteSpace(item.RawItem.TextForClient) ? item.RawItem.TextForClient : "Этот предмет недоступен для выбора.";
                await CommonFunctions.ShowPopupMessage("Предупреждение", errorMsg);
            }
            else
            {
                // The sum is rebuilt over all tickets rather than adjusted by one item, so it
                // always matches the current flags. For example, selected items at 1500.70 and
                // 2000.50 give 3501.20, which truncates to 3501.
                item.IsSelected = !item.IsSelected;
                MaxLoanreqAmount =
                    Math.Truncate(Tickets
                        .Sum(t => t.Items
                            .Where(i => i.IsSelected)
                            .Sum(i => i.CostA)
                        )
                    );
            }
        }));
        /// <summary>
        /// Shows nothing when GetInfoView returns null. Errors are reported through
        /// SendErrorMessageAsync, and the finally block always clears IsLoading.
        /// </summary>
        public ICommand ShowItemImageCommand => _showItemImageCommand ?? (_showItemImageCommand = new AsyncCommand<LoanTicketItemVM>(async (item) =>
        {
            try
            {
                IsLoading = true;

                var infoView = await item.GetInfoView();
                if (infoView != null)
                {
                    await CommonFunctions.ShowPopupImage(infoView.ImgView);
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
        public ICommand ApplyOrCancelPromocodeCommand => _applyOrCancelPromocodeCommand ?? (_applyOrCancelPromocodeCommand = new AsyncCommand(async () =>
        {
            try
            {
                IsLoading = true;

                // Starts as an error, so a null response, a failure, or a success with null CostA
                // all end in a popup. The popup shows the server's messages when there are any,
                // and the generic text otherwise.
                var isError = true;
                string errorMessage = null;

                // Cancelling is local only: the prices are dropped without a server call.
                if (IsPromocodeApplied)
                {
                    isError = false;

                    PromocodePrices = null;
                }
                else
                {
                    // Partner code and credit rating come from the client data already loaded into
                    // ClientService. The code is sent as typed.
                    var response = await ClientService.ApplyPromocode2(new()
                    {
                        PartnerCode = ClientService.Data.Client.Partner,
                        PartnerCreditRating = ClientService.Data.ClientCover.CreditRaiting,
                        Promocode = Promocode
                    });
                    if (response != null)
                    {
                        if (response.IsSuccess && response.CostA != null)
                        {
                            isError = false;

                            PromocodePrices = response.CostA;
                        }
                        else if (response.Messages?.Count > 0)
                        {
                            // Separate server messages are joined with blank lines into one popup
                            // text.
                            errorMessage = string.Join("\n\n", response.Messages);
                        }
                    }
                }

                if (isError)
                {
                    await CommonFunctions.ShowPopupMessage("Ошибка", errorMessage ?? "Произошла ошибка при применении промокода");
                }
                else
                {
                    // Each ticket receives the new map, which is null after a cancel, before the
                    // sum is rebuilt. That way the sum reads CostA only after every
                    // OnPromocodeChanged call has run.
                    foreach (var ticket in Tickets)
                    {
                        ticket.OnPromocodeChanged(PromocodePrices);
                    }

                    MaxLoanreqAmount =
                        Math.Truncate(Tickets
                            .Sum(t => t.Items
                                .Where(i => i.IsSelected)
                                .Sum(i => i.CostA)
                            )
                        );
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
        public ICommand NextCommand => _nextCommand ?? (_nextCommand = new AsyncCommand(async () =>
        {
            try
            {
                IsLoading = true;

                // Collects the Ranl of each selected item in ticket order. The same list is passed
                // on to the next page.
                var ranls = Tickets.SelectMany(t => t.Items.Where(i => i.IsSelected).Select(i => i.Ranl)).ToList();

                // A code is sent only while it is applied, and it is trimmed first. Text typed but
                // never applied is ignored.
                var promocode = IsPromocodeApplied ? Promocode?.Trim() : null;
                var response = await ClientService.CheckLoan(new()
                {
                    PartnerCode = ClientService.Data.Client.Partner,
                    Phone = ClientService.Data.Client.Phone,
                    PartnerCreditRating = ClientService.Data.ClientCover.CreditRaiting,
                    Promocode = promocode,
                    Ranls = ranls
                });

                // A null response gets the default message. A failed response gets the server's
                // messages, and a success navigates and leaves this null.
                string errorMessage = response == null ? CommonFunctions.DefaultErrorMessage : null;

                if (response != null)
                {
                    if (response.IsSuccess)
                    {
                        // The next page receives the item identifiers, the offered promos, the
                        // pawnshop profit items and the bonus balance from this response.
                        var page = new Loan2ChoicePromoPageView(new(_navigation, ranls, response.PromoItems, response.LombardSpecProfitItems, response.AllBonuses));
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

        public Loan1ChoiceItemsPageViewModel(INavigation navigation, IEnumerable<LoanTicketDto> tickets) : base(navigation)
        {
            // The result is materialized into a list so that selection flags set by the commands
            // stay on the same LoanTicketVM objects.
            Tickets = tickets.Select(t => new LoanTicketVM(t)).ToList();
        }
    }
}
