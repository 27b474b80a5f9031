/*
 * Backs a modal, searchable list of SBP banks grouped by initial, from which one bank is chosen as
 * the loan's payment target. The constructor builds the groups once into AllBanksGroups and copies
 * them into FilteredBanksGroups, and ApplyFilterCommand narrows the observable collection from the
 * full set using FilterText. Selecting a bank mirrors the card selector: it clears the card chosen
 * there, writes the bank into the root's loan model with PayCard set to null, raises
 * SelectedAccount on the root and closes the modal.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Xamarin.Forms;
using drarotor.pawn.Infrastructure;
using Command = drarotor.pawn.Infrastructure.Command;

namespace drarotor.pawn.ViewModels.Loans
{
    public class SbpBankSelectorViewModel : PropertyChangedImpl
    {
        private SbpBankVM _selectedBank;
        private string _filterText;

        public INavigation Navigation { get; set; }

        public LoanViewPageViewModel RootVM { get; }

        public IList<SbpBankVM> Banks { get; }

        public ObservableCollection<FilteredSbpBankGroupVM> FilteredBanksGroups { get; }

        public IList<FilteredSbpBankGroupVM> AllBanksGroups { get; }

        public SbpBankVM SelectedBank
        {
            get => _selectedBank;
            set => Set(ref _selectedBank, value);
        }

        public SbpBankSelectorViewModel(LoanViewPageViewModel rootVM, IList<SbpBankVM> banks)
        {
            RootVM = rootVM;
            Banks = banks;
            // Groups are ordered by SortOrder. Banks flagged IsLast come first, then initials that
            // are digits or non-Latin letters in code-point order, then Latin A to Z, and the
            // catch-all group comes last.
            IEnumerable<FilteredSbpBankGroupVM> groups =
                banks
                .GroupBy(b => GroupKey.Create(b))
                .OrderBy(g => g.Key.SortOrder)
                .Select(g => new FilteredSbpBankGroupVM(g.Key.Name, g.Key.SortOrder, g));
            // Both collections start with the same group objects. AllBanksGroups stays the
            // unfiltered source, and the observable collection is the one the view binds to and
            // the one handed to ApplyFilter as its target.
            AllBanksGroups = new List<FilteredSbpBankGroupVM>();
            FilteredBanksGroups = new ObservableCollection<FilteredSbpBankGroupVM>();
            foreach (var group in groups)
            {
                AllBanksGroups.Add(group);
                FilteredBanksGroups.Add(group);
            }
        }

        #region Команды
        Command _selectBankCommand;
        public Command SelectBankCommand => _selectBankCommand ?? (_selectBankCommand = new Command(async (obj) =>
        {
            if (obj is SbpBankVM bank)
            {
                if (RootVM.CardSelectorVM?.SelectedCard != null)
                {
                    RootVM.CardSelectorVM.SelectedCard.IsSelect = false;
                    RootVM.CardSelectorVM.SelectedCard = null;
                }

                if (SelectedBank != null)
                    SelectedBank.IsSelect = false;
                SelectedBank = bank;
                if (RootVM.LoanModel != null)
                {
                    RootVM.LoanModel.PayCard = null;
                    RootVM.LoanModel.PaySbpBank = SelectedBank.RawItem;
                }
                SelectedBank.IsSelect = true;

                RootVM.OnPropertyChanged(nameof(RootVM.SelectedAccount));

                if (Navigation != null)
                    await Navigation.PopModalAsync();
            }
        }));
        #endregion

        #region Команды
        Command _backBtnCommand;
        public Command BackBtnCommand => _backBtnCommand ?? (_backBtnCommand = new Command(async (obj) =>
        {
            if (Navigation != null)
                await Navigation.PopModalAsync();
        }));
        #endregion

        public string FilterText
        {
            get => _filterText;
            set => Set(ref _filterText, value);
        }

        Command _applyFilterCommand;
        public Command ApplyFilterCommand => _applyFilterCommand ?? (_applyFilterCommand = new Command((obj) =>
        {
            FilterBanks(FilterText);
        }));

        private bool FilterBanks(string filterText)
        {
            // An empty filter text matches every bank. Otherwise a bank matches when its name
            // contains the text, ignoring case, so "ank" matches "Bank".
            return FilteredSbpBankGroupVM.ApplyFilter(FilteredBanksGroups, AllBanksGroups, filterText,
                (b, ft) => ft.Length == 0 || b.Name.Contains(ft, StringComparison.OrdinalIgnoreCase));
        }

        /// <summary>
        /// Keys are equal by Name, ignoring case, and GroupBy uses this equality to merge banks
        /// into one group. SortOrder plays no part in equality and only orders the resulting
        /// groups.
        /// </summary>
        private class GroupKey : IEquatable<GroupKey>, IComparable<GroupKey>
        {
            public string Name { get; }
            public int SortOrder { get; }

            private GroupKey(string name, int sortOrder)
            {
                Name = name;
                SortOrder = sortOrder;
            }

            public static GroupKey Create(SbpBankVM bank)
            {
                if (bank.IsLast)
                    return new GroupKey("Последние", int.MinValue);

                var name = bank.Name?.TrimStart();
                if (!string.IsNullOrEmpty(name))
                {
                    // The key comes from the first non-space character. A Latin letter gets 100000
                    // plus its code, so it sorts after digits and other alphabets: "beta" gives
                    // 'B' with order 100066, "5 bank" gives '5' with order 53, and a Cyrillic
                    // initial gives its code point near 1040. Invariant uppercasing puts "a" and
                    // "A" in one group.
                    char c = name[0];
                    if (char.IsLetterOrDigit(c))
                    {
                        char upper = char.ToUpperInvariant(c);

                        int order = upper is >= 'A' and <= 'Z'
                            ? 100000 + upper
                            : upper;

                        return new GroupKey(upper.ToString(), order);
                    }
                }

                // Names that are null, blank or start with a non-alphanumeric character fall into
                // the last group, with order int.MaxValue.
                return new GroupKey("Другие", int.MaxValue);
            }

            public bool Equals(GroupKey other) => StringComparer.OrdinalIgnoreCase.Equals(Name, other.Name);
            public int CompareTo(GroupKey other) => SortOrder.CompareTo(other.SortOrder);
            public override bool Equals(object obj) => obj is GroupKey other && Equals(other);
            public override int GetHashCode() => Name.GetHashCode();
        }
    }
}
