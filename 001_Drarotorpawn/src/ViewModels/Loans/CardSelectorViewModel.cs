/*
 * Backs a modal list of partner cards from which one card is chosen as the loan's payment account.
 * Choosing a card goes through the shared root view model: it clears any bank chosen in the
 * sibling SBP bank selector, writes the card into the root's loan model with PaySbpBank set to
 * null, and raises SelectedAccount on the root. It then closes the modal, so the two selectors
 * never leave both a card and a bank chosen.
 */
using System.Collections.ObjectModel;
using System.Linq;
using Xamarin.Forms;
using drarotor.pawn.Infrastructure;
using Command = drarotor.pawn.Infrastructure.Command;

namespace drarotor.pawn.ViewModels.Loans
{
    public class CardSelectorViewModel : PropertyChangedImpl
    {
        private PartnerCardView _selectedCard;

        public INavigation Navigation { get; set; }

        public LoanViewPageViewModel RootVM { get; }

        public ObservableCollection<PartnerCardView> Cards { get; }

        public PartnerCardView SelectedCard
        {
            get => _selectedCard;
            set => Set(ref _selectedCard, value);
        }

        public CardSelectorViewModel(LoanViewPageViewModel rootVM, ObservableCollection<PartnerCardView> cards)
        {
            RootVM = rootVM;
            Cards = cards;
        }

        #region Команды
        private Command _selectCardCommand;
        /// <summary>
        /// The command is created on first access and cached. It can execute only while Cards holds
        /// at least one item, and arguments that are not a PartnerCardView are ignored.
        /// </summary>
        public Command SelectCardCommand =>
            _selectCardCommand ?? (_selectCardCommand = new Command(async (obj) =>
            {
                if (obj is PartnerCardView card)
                {
                    if (RootVM.SbpBankSelectorVM?.SelectedBank != null)
                    {
                        RootVM.SbpBankSelectorVM.SelectedBank.IsSelect = false;
                        RootVM.SbpBankSelectorVM.SelectedBank = null;
                    }

                    // Clearing the old card's flag before marking the new one keeps only one card
                    // flagged IsSelect in the list.
                    if (SelectedCard != null)
                        SelectedCard.IsSelect = false;
                    SelectedCard = card;
                    if (RootVM.LoanModel != null)
                    {
                        RootVM.LoanModel.PayCard = SelectedCard.RawItem;
                        RootVM.LoanModel.PaySbpBank = null;
                    }
                    SelectedCard.IsSelect = true;

                    RootVM.OnPropertyChanged(nameof(RootVM.SelectedAccount));

                    if (Navigation != null)
                        await Navigation.PopModalAsync();
                }
            }, new System.Func<object, bool>((canExecute) => Cards != null && Cards.Any())));
        #endregion

        #region Команды
        private Command _backBtnCommand;
        public Command BackBtnCommand =>
            _backBtnCommand ?? (_backBtnCommand = new Command(async (obj) =>
            {
                if (Navigation != null)
                    await Navigation.PopModalAsync();
            }));
        #endregion
    }
}
