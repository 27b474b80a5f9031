/*
 * Turns loan ticket data into display-ready view models and holds the state for a multi-step loan
 * flow. LoanTicketView wraps one LoanTicketDto, wraps its items in LoanTicketItemView objects, and
 * builds its display strings once in the constructor through _recalc. LoanView starts at the
 * SelectPz step and receives its collections through the Set methods. Its property setters raise
 * change notifications for every dependent property, including the step flags, sign-state flags
 * and formatted amounts. Most computed text is either cached in fields when a setter runs or built
 * on each read from the current collections.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text.RegularExpressions;
using drarotor.pawn.Classes;
using drarotor.pawn.Dto.Mobile;

namespace drarotor.pawn.ViewModels.Loans
{
    /// <summary>
    /// Read-only wrapper around one loan ticket DTO. The raw values are read live from the held
    /// DTO, but the formatted strings are fixed when the object is constructed.
    /// </summary>
    public class LoanTicketView : BaseNotifyView
    {
        private LoanTicketDto _rawitem;

        /// <summary>
        /// The item collection and all view strings are built here, so later changes to the DTO
        /// show up in the RAW properties but not in Items or the *View strings.
        /// </summary>
        public LoanTicketView(LoanTicketDto value)
        {
            _rawitem = value;

            // A null Items list on the DTO becomes an empty collection. This lets
            // LoanView.SelectedItemsCount walk every ticket's Items without a null check.
            var items = value.Items?.Select(c => new LoanTicketItemView(c))
                        ?? Enumerable.Empty<LoanTicketItemView>();
            _items = new System.Collections.ObjectModel.ObservableCollection<LoanTicketItemView>(items);
            OnPropertyChanged(nameof(Items));

            // Runs after _rawitem is assigned, because _recalc reads every value through the RAW
            // properties.
            _recalc();
        }

        private System.Collections.ObjectModel.ObservableCollection<LoanTicketItemView> _items;

        private string _loanreqView;
        private string _loanreqViewCent;

        private string _zbStoredateView;
        private string _zbStEndDateView;

        private string _store;

        #region RAW

        public string SecNumb => _rawitem.SecNumb;
        public string ZbXldepo => _rawitem.ZbXldepo;
        public string Identity => _rawitem.Identity;
        public string ZbStoredate => _rawitem.ZbStoredate;
        public string ZbStEndDate => _rawitem.ZbStEndDate;
        public decimal Loanreq => _rawitem.Loanreq;

        #endregion RAW

        #region Set

        #endregion Set

        #region Get

        /// <summary>
        /// The same collection instance for the object's lifetime, so a toggled IsSelect on an item
        /// is visible to anything that queries it later.
        /// </summary>
        public System.Collections.ObjectModel.ObservableCollection<LoanTicketItemView> Items => _items;

        public string LoanreqView => _loanreqView;
        public string LoanreqViewCent => _loanreqViewCent;


        public string ZbStoredateView => _zbStoredateView;
        public string ZbStEndDateView => _zbStEndDateView;
        public string Store => _store;

        #endregion Get

        #region Format

        /// <summary>
        /// Splits the loan amount into a whole part and a fraction part that includes its
        /// separator, so the two can be styled separately. It also prefixes each raw date with a
        /// fixed label and joins the two location fields with ", ". For example, values "A" and "B"
        /// give Store "A, B".
        /// </summary>
        protected override void _recalc()
        {
            _loanreqView = FormatUtils.AmountWholePart(Loanreq);
            _loanreqViewCent = FormatUtils.AmountFractPart(Loanreq, addDecimalSeparator: true);

            _zbStoredateView = "погашен " + ZbStoredate;
            _zbStEndDateView = "забрать до " + ZbStEndDate;
            _store = ZbXldepo + ", " + Identity;
        }

        #endregion Format
    }

    /// <summary>
    /// State holder for the loan wizard. It covers the current step, the pledged tickets and
    /// selected items, the requested amount, the partner card choice, the signing state with its
    /// resend countdown, and the terms of the created loan.
    /// </summary>
    public class LoanView : BaseNotifyView
    {
        /// <summary>
        /// SelectedPrice is assigned through its setter, not the field, so both the selected and
        /// wish amount strings hold formatted zeros from the start rather than null.
        /// </summary>
        public LoanView()
        {
            LoanStepType = LoanStepTypeEnum.SelectPz;

            SelectedPrice = 0;

            _recalc();
        }

        #region Is

        private bool _isClientCantTakeLanError;
        private string _clientCantTakeLanErrorReason;
        private string _clientCantTakeLanErrorCaption;

        private bool _isLoanTicketsLoad;
        private bool _isNextStepLoading;
        private bool _isDeleting;

        private bool _isSinging;
        private bool _isFirstLoad;

        #endregion Is

        #region Private

        private System.Collections.ObjectModel.ObservableCollection<LoanTicketView> _loanTickets;
        private System.Collections.ObjectModel.ObservableCollection<PartnerCardView> _partnerCards;
        private System.Collections.ObjectModel.ObservableCollection<CancelReasonView> _cancelReasons;

        /// <summary>
        /// _selectedPrice and _wishPrice both hold whole amounts. Setting SelectedPrice overwrites
        /// the wish amount, but setting WishPrice leaves the selected amount alone.
        /// </summary>
        private decimal _selectedPrice;
        private decimal _wishPrice;

        private string _wishPriceView;
        private string _wishPriceViewCent;
        private string _selectedPriceView;
        private string _selectedPriceViewCent;

        private bool _loanCreating;
        private bool _isApproved;

        /// <summary>
        /// Через сколько секунд можно отправить смс снова.
        /// </summary>
        private int _resetCodeAfter;
        private bool _canNext;

        private SignStateEnum _signState;

        /// <summary>
        /// Создаваемый номер займа
        /// </summary>
        private string _createdLoanSecNum;

        /// <summary>
        /// Дата создаваемого займа
        /// </summary>
        private string _createdLoanDate;

        private int _createdLoanRequestNumber;

        private decimal? _loanRate;
        private string _loanRateView;
        private string _privLoanRate;
        private string _sgsart;
        private string _issueDate;
        private string _repaymDate;
        private string _endRepaymDate;
        private string _longterm;
        private string _longtermEnd;
        private string _sumPerDate;
        private string _conditionsUrl;
        private decimal _eMinLoan;
        private string _promocode = "";

        #endregion Private

        #region Set

        /// <summary>
        /// The sequence must not be null, because the ObservableCollection constructor rejects
        /// null. A new collection replaces the old one, so anything bound to LoanTickets must
        /// re-read the property after the notification.
        /// </summary>
        public void SetLoanTickets(IEnumerable<LoanTicketView> loanTickets)
        {
            _loanTickets = new System.Collections.ObjectModel.ObservableCollection<LoanTicketView>(loanTickets);
            OnPropertyChanged(nameof(LoanTickets));
        }

        public void SetPartnerCards(IEnumerable<PartnerCardView> partnerCards)
        {
            _partnerCards = new System.Collections.ObjectModel.ObservableCollection<PartnerCardView>(partnerCards);
            OnPropertyChanged(nameof(PartnerCards));
        }

        /// <summary>
        /// A null dictionary gives an empty collection instead of failing. Each key/value pair
        /// becomes one CancelReasonView in the dictionary's enumeration order.
        /// </summary>
        public void SetCancelReasons(Dictionary<int, string> cancelReasons)
        {
            var list = cancelReasons?.Select(c => new CancelReasonView(
                                           key: c.Key,
                                           value: c.Value)).ToList()
                                    ?? new List<CancelReasonView>();

            _cancelReasons = new System.Collections.ObjectModel.ObservableCollection<CancelReasonView>(list);
            OnPropertyChanged(nameof(CancelReasons));
        }

        /// <summary>
        /// SelectedCard and SelectedCardImg are computed from the cards' IsSelect flags, which this
        /// class does not observe. Call this after changing a card's selection so the bound views
        /// re-read both values.
        /// </summary>
        public void SelectCardChanged()
        {
            OnPropertyChanged(nameof(SelectedCard));
            OnPropertyChanged(nameof(SelectedCardImg));
        }

        #endregion Set

        #region Get

        public System.Collections.ObjectModel.ObservableCollection<LoanTicketView> LoanTickets => _loanTickets;
        public System.Collections.ObjectModel.ObservableCollection<PartnerCardView> PartnerCards => _partnerCards;
        public System.Collections.ObjectModel.ObservableCollection<CancelReasonView> CancelReasons => _cancelReasons;

        /// <summary>
        /// All three error setters raise the same three names, so the flag, reason and caption
        /// refresh together whichever one is set.
        /// </summary>
        public bool IsClientCantTakeLanError
        {
            get => _isClientCantTakeLanError;
            set
            {
                _isClientCantTakeLanError = value;
                OnPropertyChanged(
                    nameof(IsClientCantTakeLanError),
                    nameof(ClientCantTakeLanErrorReason),
                    nameof(ClientCantTakeLanErrorCaption));
            }
        }

        public string ClientCantTakeLanErrorReason
        {
            get => _clientCantTakeLanErrorReason;
            set
            {
                _clientCantTakeLanErrorReason = value;
                OnPropertyChanged(
                    nameof(IsClientCantTakeLanError),
                    nameof(ClientCantTakeLanErrorReason),
                    nameof(ClientCantTakeLanErrorCaption));
            }
        }

        public string ClientCantTakeLanErrorCaption
        {
            get => _clientCantTakeLanErrorCaption;
            set
            {
                _clientCantTakeLanErrorCaption = value;
                OnPropertyChanged(
                    nameof(IsClientCantTakeLanError),
                    nameof(ClientCantTakeLanErrorReason),
                    nameof(ClientCantTakeLanErrorCaption));
            }
        }

        public bool IsLoanTicketsLoad
        {
            get => _isLoanTicketsLoad;
            set
            {
                _isLoanTicketsLoad = value;
                OnPropertyChanged(nameof(IsLoanTicketsLoad));
            }
        }

        public bool IsNextStepLoading
        {
            get => _isNextStepLoading;
            set
            {
                _isNextStepLoading = value;
                OnPropertyChanged(nameof(IsNextStepLoading));
            }
        }

        public bool IsDeleting
        {
            get => _isDeleting;
            set
            {
                _isDeleting = value;
                OnPropertyChanged(nameof(IsDeleting));
            }
        }

        public bool IsFirstLoad
        {
            get => _isFirstLoad;
            set
            {
                _isFirstLoad = value;
                OnPropertyChanged(nameof(IsFirstLoad));
            }
        }



        /// <summary>
        /// Only ResetCodeAfterView is announced. The countdown is shown through that formatted
        /// text, not through the raw number.
        /// </summary>
        public int ResetCodeAfter
        {
            get => _resetCodeAfter;
            set
            {
                _resetCodeAfter = value;
                OnPropertyChanged(nameof(ResetCodeAfterView));
            }
        }

        public bool CanNext
        {
            get => _canNext;
            set
            {
                _canNext = value;
                OnPropertyChanged(nameof(CanNext));
            }
        }

        /// <summary>
        /// The text is built on every read from _resetCodeAfter and _signState. For 75 seconds the
        /// time part is "01:15". Hours are dropped because only Minutes and Seconds are printed, so
        /// 3700 seconds (1:01:40) shows "01:40". The label depends on the sign state, and every
        /// other state returns an empty string.
        /// </summary>
        public string ResetCodeAfterView
        {
            get
            {
                var resetCodeAfterView = "";

                try
                {
                    var fts = TimeSpan.FromSeconds(_resetCodeAfter);

                    resetCodeAfterView = string.Format(
                        provider: CultureInfo.CurrentCulture,
                        format: "{0:D2}:{1:D2}",
                        fts.Minutes, fts.Seconds);
                }
                catch
                {
                    resetCodeAfterView = "";
                }


                if (_signState == SignStateEnum.SendNotification)
                {
                    return "Отправить СМС через: " + resetCodeAfterView;
                }
                else if (_signState == SignStateEnum.SendSms)
                {
                    return "Отправить СМС ещё раз через: " + resetCodeAfterView;
                }
                else
                {
                    return "";
                }
            }
        }


        public bool IsSinging
        {
            get => _isSinging;
            set
            {
                _isSinging = value;
                OnPropertyChanged(nameof(IsSinging));
            }
        }

        /// <summary>
        /// Raises each Is* flag that is derived from the sign state, so views bound to any of them
        /// switch together.
        /// </summary>
        public SignStateEnum SignState
        {
            get => _signState;
            set
            {
                _signState = value;
                OnPropertyChanged(nameof(IsSignStateSendNotification));
                OnPropertyChanged(nameof(IsSignStateSendNotificationGetResult));
                OnPropertyChanged(nameof(IsSignStateSendSms));
                OnPropertyChanged(nameof(IsSignStateSendSmsTimeOut));
                OnPropertyChanged(nameof(IsSignStateAnySms));
            }
        }

        public bool IsSignStateSendNotification => _signState == SignStateEnum.SendNotification;
        public bool IsSignStateSendNotificationGetResult => _signState == SignStateEnum.SendNotificationGetResult;
        public bool IsSignStateSendSms => _signState == SignStateEnum.SendSms;
        public bool IsSignStateSendSmsTimeOut => _signState == SignStateEnum.SendSmsTimeOut;
        /// <summary>
        /// True for both the active SMS state and its timed-out state, for UI that should appear
        /// whenever SMS signing is in use.
        /// </summary>
        public bool IsSignStateAnySms => _signState == SignStateEnum.SendSms || _signState == SignStateEnum.SendSmsTimeOut;

        /// <summary>
        /// Counts selected items across all tickets on each read. It is 0 before SetLoanTickets is
        /// called, and change notification for it is raised from the SelectedPrice setter.
        /// </summary>
        public int SelectedItemsCount
        {
            get
            {
                if (_loanTickets is not null)
                {
                    return _loanTickets.SelectMany(c => c.Items.Where(cc => cc.IsSelect).Select(cc => cc)).Count();
                }
                else
                {
                    return 0;
                }
            }
        }

        /// <summary>
        /// Floors the value, so 1234.99 is stored as 1234. The formatted fraction strings therefore
        /// always describe a zero fraction.
        /// </summary>
        public decimal SelectedPrice
        {
            get => _selectedPrice;

            set
            {
                _selectedPrice = Math.Floor(value);

                // Selecting an amount also resets the wish amount to the same floored value.
                // WishPrice can then be adjusted on its own afterwards.
                _wishPrice = Math.Floor(value);
                _selectedPriceView = FormatUtils.AmountWholePart(_selectedPrice);
                _selectedPriceViewCent = FormatUtils.AmountFractPart(_selectedPrice, addDecimalSeparator: true);

                _wishPriceView = FormatUtils.AmountWholePart(_wishPrice);
                _wishPriceViewCent = FormatUtils.AmountFractPart(_wishPrice, addDecimalSeparator: true);

                OnPropertyChanged(nameof(SelectedPrice));
                OnPropertyChanged(nameof(SelectedPriceView));
                OnPropertyChanged(nameof(SelectedPriceViewCent));
                OnPropertyChanged(nameof(WishPriceView));
                OnPropertyChanged(nameof(WishPriceViewCent));
                OnPropertyChanged(nameof(WishPrice));
                // Announced here so the item count shown next to the amount refreshes when the
                // selection changes the price.
                OnPropertyChanged(nameof(SelectedItemsCount));
            }
        }

        /// <summary>
        /// Floors the value like SelectedPrice does and re-formats only the wish strings. The
        /// selected amount is left untouched.
        /// </summary>
        public decimal WishPrice
        {
            get => _wishPrice;

            set
            {
                _wishPrice = Math.Floor(value);

                _wishPriceView = FormatUtils.AmountWholePart(_wishPrice);
                _wishPriceViewCent = FormatUtils.AmountFractPart(_wishPrice, addDecimalSeparator: true);

                OnPropertyChanged(nameof(WishPriceView));
                OnPropertyChanged(nameof(WishPriceViewCent));
                OnPropertyChanged(nameof(WishPrice));
            }
        }

        public string Promocode
        {
            get => _promocode;
            set
            {
                _promocode = value;
                OnPropertyChanged(nameof(Promocode));
            }
        }

        public string SelectedPriceView => _selectedPriceView;
        public string SelectedPriceViewCent => _selectedPriceViewCent;

        public string WishPriceView => _wishPriceView;
        public string WishPriceViewCent => _wishPriceViewCent;

        public bool LoanCreating
        {
            get => _loanCreating;
            set
            {
                _loanCreating = value;
                OnPropertyChanged(nameof(LoanCreating));
            }
        }

        public bool IsApproved
        {
            get => _isApproved;
            set
            {
                _isApproved = value;
                OnPropertyChanged(nameof(IsApproved));
            }
        }

        public string CreatedLoanSecNum
        {
            get => _createdLoanSecNum;
            set
            {
                _createdLoanSecNum = value;
                OnPropertyChanged(nameof(CreatedLoanSecNum));
            }
        }

        public string CreatedLoanDate
        {
            get => _createdLoanDate;
            set
            {
                _createdLoanDate = value;
                OnPropertyChanged(nameof(CreatedLoanDate));
            }
        }

        /// <summary>
        /// Plain stored value with no change notification.
        /// </summary>
        public int CreatedLoanRequestNumber
        {
            get => _createdLoanRequestNumber;
            set
            {
                _createdLoanRequestNumber = value;
            }
        }

        /// <summary>
        /// Normally derived by the LoanRate setter. Assigning it directly raises no notification,
        /// and the next LoanRate assignment overwrites it.
        /// </summary>
        public string LoanRateView
        {
            get => _loanRateView;

            set
            {
                _loanRateView = value;
            }
        }

        /// <summary>
        /// Null shows as "-". Otherwise the rate is formatted with two decimals in the current
        /// culture plus " %", so 12.5 becomes "12.50 %" under a culture with a point separator.
        /// </summary>
        public decimal? LoanRate
        {
            get => _loanRate;

            set
            {
                _loanRate = value;
                _loanRateView = _loanRate == null ? "-" : (_loanRate.Value.ToString("N2") + " %");

                OnPropertyChanged(nameof(LoanRate));
                OnPropertyChanged(nameof(LoanRateView));
            }
        }

        public string PrivLoanRate
        {
            get => _privLoanRate;
            set
            {
                _privLoanRate = value;
                OnPropertyChanged(nameof(PrivLoanRate));
            }
        }

        public string Sgsart
        {
            get => _sgsart;
            set
            {
                _sgsart = value;
                OnPropertyChanged(nameof(Sgsart));
            }
        }

        public string IssueDate
        {
            get => _issueDate;
            set
            {
                _issueDate = value;
                OnPropertyChanged(nameof(IssueDate));
            }
        }

        public string RepaymDate
        {
            get => _repaymDate;
            set
            {
                _repaymDate = value;
                OnPropertyChanged(nameof(RepaymDate));
            }
        }

        public string EndRepaymDate
        {
            get => _endRepaymDate;
            set
            {
                _endRepaymDate = value;
                OnPropertyChanged(nameof(EndRepaymDate));
            }
        }

        public string Longterm
        {
            get => _longterm;
            set
            {
                _longterm = value;
                OnPropertyChanged(nameof(Longterm));
            }
        }

        public string LongtermEnd
        {
            get => _longtermEnd;
            set
            {
                _longtermEnd = value;
                OnPropertyChanged(nameof(LongtermEnd));
            }
        }

        public string SumPerDate
        {
            get => _sumPerDate;
            set
            {
                _sumPerDate = value;
                OnPropertyChanged(nameof(SumPerDate));
            }
        }

        /// <summary>
        /// Plain stored value with no change notification.
        /// </summary>
        public string ConditionsUrl
        {
            get => _conditionsUrl;
            set
            {
                _conditionsUrl = value;
            }
        }

        /// <summary>
        /// Plain stored value with no change notification.
        /// </summary>
        public decimal EMinLoan
        {
            get => _eMinLoan;
            set
            {
                _eMinLoan = value;
            }
        }

        /// <summary>
        /// Uses the first selected partner card and inserts a space after every group of four
        /// characters. For example, "12345678" becomes "1234 5678 ". When there are no cards, none
        /// is selected or the account is empty, the result is "-".
        /// </summary>
        public string SelectedCard
        {
            get
            {
                var account = PartnerCards?.Where(c => c.IsSelect)?.FirstOrDefault()?.Account;

                if (!string.IsNullOrEmpty(account))
                {
                    return Regex.Replace(account, "(....)", "$1 ");
                }
                else
                {
                    return "-";
                }
            }
        }

        /// <summary>
        /// Falls back to a fixed image name when there are no cards or none is selected.
        /// </summary>
        public string SelectedCardImg
        {
            get
            {
                var card = PartnerCards?.Where(c => c.IsSelect)?.FirstOrDefault();

                return card != null
                    ? card.Img
                    : $"custom_card.png";
            }
        }

        #region Step

        private LoanStepTypeEnum _loanStepType;

        /// <summary>
        /// Raises every step flag, both button-visibility flags and ResetCodeAfterView, so a single
        /// step change refreshes the whole wizard layout.
        /// </summary>
        public LoanStepTypeEnum LoanStepType
        {
            get => _loanStepType;
            set
            {
                _loanStepType = value;

                OnPropertyChanged(
                    nameof(IsSelectPz),
                    nameof(IsSelectSum),
                    nameof(IsConfirm),
                    nameof(IsSelectCard),
                    nameof(IsView),
                    nameof(ShowPrewButton),
                    nameof(ShowNextButton),
                    nameof(IsDeleted),
                    nameof(IsFinish),
                    nameof(ResetCodeAfterView));
            }
        }

        public bool IsSelectPz => LoanStepType == LoanStepTypeEnum.SelectPz;
        public bool IsSelectSum => LoanStepType == LoanStepTypeEnum.SelectSum;
        public bool IsConfirm => LoanStepType == LoanStepTypeEnum.Confirm;
        public bool IsSelectCard => LoanStepType == LoanStepTypeEnum.SelectCard;
        public bool IsView => LoanStepType == LoanStepTypeEnum.View;
        public bool IsDeleted => LoanStepType == LoanStepTypeEnum.Deleted;
        public bool IsFinish => LoanStepType == LoanStepTypeEnum.Finish;

        /// <summary>
        /// The back button appears only on the three middle steps (SelectSum, Confirm, SelectCard).
        /// </summary>
        public bool ShowPrewButton => LoanStepType == LoanStepTypeEnum.SelectSum || LoanStepType == LoanStepTypeEnum.Confirm || LoanStepType == LoanStepTypeEnum.SelectCard;

        /// <summary>
        /// The next button appears on SelectPz and the three middle steps. Neither button appears
        /// on View, Deleted or Finish.
        /// </summary>
        public bool ShowNextButton => LoanStepType == LoanStepTypeEnum.SelectPz || LoanStepType == LoanStepTypeEnum.SelectSum || LoanStepType == LoanStepTypeEnum.Confirm || LoanStepType == LoanStepTypeEnum.SelectCard;

        #endregion Step
        #endregion Get

        #region Format

        /// <summary>
        /// Empty for this class. All derived values are refreshed inside the individual setters
        /// instead, and the constructor's call to this method has no effect.
        /// </summary>
        protected override void _recalc()
        {
        }

        #endregion Format
    }
}
