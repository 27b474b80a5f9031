/*
 * Holds the app's shared session state as one bindable object: the client, company, tickets,
 * pawns, actions, device and push identifiers, loading flags, loan state and calculator mode. Most
 * setters store a value and raise change notifications through BaseNotifyView only when the value
 * really changes. Derived booleans and colours are raised together with the property they depend
 * on, so bound views re-read them in the same step. HasActive, HasNoActive, HasMainAction and
 * HasNoMainAction are cached fields that only the _recalc override fills. RefreshCommand reloads
 * data through the main page currently shown in the navigation stack.
 */
using System;
using System.Collections.ObjectModel;
using Xamarin.Forms;
using drarotor.pawn.Dto;
using drarotor.pawn.ViewModels;

namespace drarotor.pawn
{
    /// <summary>
    /// Derives from BaseNotifyView, whose OnPropertyChanged takes one or more property names, and
    /// whose _recalc hook this class overrides.
    /// </summary>
    public class CurrentData : BaseNotifyView
    {
        public CurrentData()
        {
        }

        #region Данные


        /// <summary>
        /// Client starts null. Its setter compares by reference, so assigning the same instance
        /// raises nothing.
        /// </summary>
        private ClientView _client;
        public ClientView Client
        {
            get { return _client; }
            set
            {
                if (_client != value)
                {
                    _client = value;
                    OnPropertyChanged(nameof(Client));
                }
            }
        }

        private CompanyView _company;
        public CompanyView Company
        {
            get { return _company; }
            set
            {
                if (_company != value)
                {
                    _company = value;
                    OnPropertyChanged(nameof(Company));
                }
            }
        }

        private TicketSetView _ticketSet;
        public TicketSetView TicketSet
        {
            get { return _ticketSet; }
            set
            {
                if (_ticketSet != value)
                {
                    _ticketSet = value;
                    // HasActive and HasNoActive are cached, so they are only correct after _recalc
                    // has run against the new ticket set. Naming them here makes views query them
                    // again.
                    OnPropertyChanged(nameof(TicketSet), nameof(HasActive), nameof(HasNoActive));
                }
            }
        }

        private ObservableCollection<PawnView> _pawns;
        public ObservableCollection<PawnView> Pawns
        {
            get { return _pawns; }
            set
            {
                if (_pawns != value)
                {
                    _pawns = value;
                    OnPropertyChanged(nameof(Pawns));
                }
            }
        }
        
        private ActionSetView _actionSet;
        public ActionSetView ActionSet
        {
            get { return _actionSet; }
            set
            {
                if (_actionSet != value)
                {
                    _actionSet = value;
                    // HasMainAction and HasNoMainAction are cached and are refreshed only by
                    // _recalc. They are announced alongside the action set so their bindings
                    // update.
                    OnPropertyChanged(nameof(ActionSet), nameof(HasMainAction), nameof(HasNoMainAction));
                }
            }
        }

        /// <summary>
        /// The nullable Guid compares through lifted operators: null to null counts as equal, and
        /// null to a value counts as a change.
        /// </summary>
        private Guid? _token;
        public Guid? Token
        {
            get { return _token; }
            set
            {
                if (_token != value)
                {
                    _token = value;
                    OnPropertyChanged(nameof(Token));
                }
            }
        }

        /// <summary>
        /// Strings compare by value, so a new but equal identifier raises no notification.
        /// </summary>
        private string _deviceId;
        public string DeviceId
        {
            get { return _deviceId; }
            set
            {
                if (_deviceId != value)
                {
                    _deviceId = value;
                    OnPropertyChanged(nameof(DeviceId));
                }
            }
        }

        private string _pushToken;
        public string PushToken
        {
            get { return _pushToken; }
            set
            {
                if (_pushToken != value)
                {
                    _pushToken = value;
                    OnPropertyChanged(nameof(PushToken));
                }
            }
        }

        #endregion


        #region Загрузка данных

        /// <summary>
        /// Loading flags start false and notify only on a real change. Each flag is independent, so
        /// several loads can be marked in progress at once.
        /// </summary>
        private bool _isCommonLoad;
        public bool IsCommonLoad
        {
            get { return _isCommonLoad; }
            set
            {
                if (_isCommonLoad != value)
                {
                    _isCommonLoad = value;
                    OnPropertyChanged(nameof(IsCommonLoad));
                }
            }
        }
        private bool _isClientLoad;
        public bool IsClientLoad
        {
            get { return _isClientLoad; }
            set
            {
                if (_isClientLoad != value)
                {
                    _isClientLoad = value;
                    OnPropertyChanged(nameof(IsClientLoad));
                }
            }
        }

        private bool _isInitialized;
        public bool IsInitialized
        {
            get { return _isInitialized; }
            set
            {
                if (_isInitialized != value)
                {
                    _isInitialized = value;
                    OnPropertyChanged(nameof(IsInitialized));
                }
            }
        }

        
        private bool _isTicketsLoad;
        public bool IsTicketsLoad
        {
            get { return _isTicketsLoad; }
            set
            {
                if (_isTicketsLoad != value)
                {
                    _isTicketsLoad = value;
                    OnPropertyChanged(nameof(IsTicketsLoad));
                }
            }
        }

        private bool _isActionsLoad;
        public bool IsActionsLoad
        {
            get { return _isActionsLoad; }
            set
            {
                if (_isActionsLoad != value)
                {
                    _isActionsLoad = value;
                    OnPropertyChanged(nameof(IsActionsLoad));
                }
            }
        }

        
        private bool _isPawnsLoad;
        public bool IsPawnsLoad
        {
            get { return _isPawnsLoad; }
            set
            {
                if (_isPawnsLoad != value)
                {
                    _isPawnsLoad = value;
                    OnPropertyChanged(nameof(IsPawnsLoad));
                }
            }
        }

        private bool _isBonusLoad;
        public bool IsBonusLoad
        {
            get { return _isBonusLoad; }
            set
            {
                if (_isBonusLoad != value)
                {
                    _isBonusLoad = value;
                    OnPropertyChanged(nameof(IsBonusLoad));
                }
            }
        }

        private bool _isArch;
        public bool IsArch
        {
            get { return _isArch; }
            set
            {
                if (_isArch != value)
                {
                    _isArch = value;
                    // IsActive is the negation of IsArch, so both names are raised whenever the
                    // archive flag flips.
                    OnPropertyChanged(nameof(IsArch), nameof(IsActive));
                }
            }
        }

        public bool IsActive => !_isArch;

        /// <summary>
        /// Starts true, which makes IsNotification start false. The two always hold opposite
        /// values.
        /// </summary>
        private bool _isSpec = true;
        public bool IsSpec
        {
            get { return _isSpec; }
            set
            {
                if (_isSpec != value)
                {
                    _isSpec = value;
                    OnPropertyChanged(nameof(IsSpec), nameof(IsNotification));
                }
            }
        }

        public bool IsNotification => !_isSpec;


        private LoanState _loanState;
        public LoanState LoanState
        {
            get => _loanState;
            set
            {
                // Unlike most setters here, this one has no equality check. Assigning the same
                // state still raises LoanState and every dependent property.
                _loanState = value;

                // event
                OnPropertyChanged(nameof(LoanState));

                // dependent properties
                OnPropertyChanged(nameof(IsLoanStateLoaded));
                OnPropertyChanged(nameof(IsLoanStateLoading));
                OnPropertyChanged(nameof(IsLoanStateInProgress));
                OnPropertyChanged(nameof(IsLoanStateNotInProgress));
                OnPropertyChanged(nameof(IsLoanStateError));

                OnPropertyChanged(nameof(LoanButtonBackgroundColor));
                OnPropertyChanged(nameof(LoanButtonTextColor));
            }
        }

        /// <summary>
        /// Loaded means the state is known, either InProgress or NotInProgress. Loading and Error
        /// both count as not loaded.
        /// </summary>
        public bool IsLoanStateLoaded => LoanState == LoanState.InProgress || LoanState == LoanState.NotInProgress;
        public bool IsLoanStateLoading => LoanState == LoanState.Loading;
        public bool IsLoanStateInProgress => LoanState == LoanState.InProgress;
        public bool IsLoanStateNotInProgress => LoanState == LoanState.NotInProgress;
        public bool IsLoanStateError => LoanState == LoanState.Error;

        /// <summary>
        /// Loaded states use the first hex colour and every other state uses the second. For
        /// example, LoanState.Loading makes IsLoanStateLoaded false, so the background becomes
        /// #EBE9E4.
        /// </summary>
        public Color LoanButtonBackgroundColor => IsLoanStateLoaded ? Color.FromHex("#E21A1A") : Color.FromHex("#EBE9E4");

        /// <summary>
        /// Follows the same split as the background: white text when loaded, #434343 otherwise.
        /// </summary>
        public Color LoanButtonTextColor => IsLoanStateLoaded ? Color.White : Color.FromHex("#434343");

        #endregion


        #region info
        private ClientAuthorizationCodeInfo _clientAuthorizationCodeInfo;
        public ClientAuthorizationCodeInfo ClientAuthorizationCodeInfo
        {
            get { return _clientAuthorizationCodeInfo; }
            set
            {
                if (_clientAuthorizationCodeInfo != value)
                {
                    _clientAuthorizationCodeInfo = value;
                    OnPropertyChanged(nameof(ClientAuthorizationCodeInfo));
                }
            }
        }

        /// <summary>
        /// Uses the same type as ClientAuthorizationCodeInfo but is stored and notified separately.
        /// </summary>
        private ClientAuthorizationCodeInfo _clientPayCodeInfo;
        public ClientAuthorizationCodeInfo ClientPayCodeInfo
        {
            get { return _clientPayCodeInfo; }
            set
            {
                if (_clientPayCodeInfo != value)
                {
                    _clientPayCodeInfo = value;
                    OnPropertyChanged(nameof(ClientPayCodeInfo));
                }
            }
        }

        #endregion


        #region Калькулятор

        private Version _version;
        public Version Version
        {
            get { return _version; }
            set
            {
                if (_version != value)
                {
                    _version = value;
                    OnPropertyChanged(nameof(Version));
                }
            }
        }

        private PlatformType _platformType;
        public PlatformType PlatformType
        {
            get { return _platformType; }
            set
            {
                if (_platformType != value)
                {
                    _platformType = value;
                    OnPropertyChanged(nameof(PlatformType));
                }
            }
        }

        /// <summary>
        /// Starts true, so IsCalculatorTech starts false. The setter raises both names so the two
        /// modes stay mutually exclusive in the UI.
        /// </summary>
        private bool _isCalculatorJewelry = true;
        public bool IsCalculatorJewelry
        {
            get { return _isCalculatorJewelry; }
            set
            {
                if (_isCalculatorJewelry != value)
                {
                    _isCalculatorJewelry = value;
                    OnPropertyChanged(nameof(IsCalculatorJewelry), nameof(IsCalculatorTech));
                }
            }
        }

        public bool IsCalculatorTech => !_isCalculatorJewelry;

        #endregion

        #region Вычисляемые

        /// <summary>
        /// These four cached flags have no setters and change only inside _recalc. Reading them
        /// before _recalc runs returns false.
        /// </summary>
        private bool _hasActive;
        public bool HasActive => _hasActive;

        private bool _hasNoActive;
        public bool HasNoActive => _hasNoActive;

        private bool _hasMainAction;
        public bool HasMainAction => _hasMainAction;

        private bool _hasNoMainAction;
        public bool HasNoMainAction => _hasNoMainAction;


        private decimal _coverExtra;
        public decimal CoverExtra
        {
            get { return _coverExtra; }
            set
            {
                // No equality check, so every assignment raises CoverExtra even when the amount is
                // unchanged. CoverAll and ClientCover behave the same way.
                _coverExtra = value;
                OnPropertyChanged(nameof(CoverExtra));
            }
        }
        private decimal _coverAll;
        public decimal CoverAll
        {
            get { return _coverAll; }
            set
            {
                _coverAll = value;
                OnPropertyChanged(nameof(CoverAll));
            }
        }
        private Dto.Partner.ClientCoverDto _clientCover;
        public Dto.Partner.ClientCoverDto ClientCover
        {
            get { return _clientCover; }
            set
            {
                _clientCover = value;
                OnPropertyChanged(nameof(ClientCover));
            }
        }

        protected override void _recalc()
        {
            // All four flags are reset first so that stale values never survive from a previous
            // ticket or action set.
            _hasActive = false;
            _hasNoActive = false;

            _hasMainAction = false;
            _hasNoMainAction = false;

            // When the ticket set is null, both HasActive and HasNoActive stay false, so views
            // bound to either stay hidden. Otherwise exactly one becomes true. For example, a set
            // with zero active tickets gives HasNoActive true and HasActive false.
            if (this._ticketSet != null)
            {
                if (_ticketSet.ActiveTickets.Count > 0)
                    _hasActive = true;
                else _hasNoActive = true;
            }
            // Follows the same rule for actions: a null action set leaves both flags false, and a
            // non-null set makes exactly one of them true, depending on whether MainAction is
            // present.
            if (this._actionSet != null)
            {
                if (_actionSet.MainAction != null)
                    _hasMainAction = true;
                else _hasNoMainAction = true;
            }
        }

        #endregion

        #region Отображение

        /// <summary>
        /// Backing field for the pull-to-refresh state. The setter returns early on an unchanged
        /// value, so no redundant notification is raised.
        /// </summary>
        bool _isRefreshing;

        public bool IsRefreshing
        {
            get
            {
                return _isRefreshing;
            }
            set
            {
                if (_isRefreshing == value)
                {
                    return;
                }

                _isRefreshing = value;
                OnPropertyChanged(nameof(IsRefreshing));
            }
        }

        private Command _refreshCommand;
        public Command RefreshCommand
        {
            get
            {
                // The command is created lazily on first access and then reused, so every binding
                // gets the same instance.
                return _refreshCommand ?? (_refreshCommand = new Command(() =>
                {
                    Refresh();
                }));
            }
        }

        /// <summary>
        /// This method is async void and is started from the command, so callers cannot await it.
        /// Any exception it raises is caught inside.
        /// </summary>
        private async void Refresh()
        {
            try
            {
                // IsRefreshing is cleared before the server exchange starts and again in finally,
                // so it ends false whether the exchange succeeds or throws.
                IsRefreshing = false;

                // Обмен с сервером
                var page = Xamarin.Forms.Application.Current.MainPage as NavigationPage;
                // Refreshes only when the navigation page's current page is a MainPage. Otherwise
                // the conditional call yields null and awaiting it throws, and the empty catch
                // absorbs that along with any error from RefreshData.
                await (page.CurrentPage as MainPage)?.RefreshData(false);

            }
            catch
            {

            }
            finally
            {
                // Runs on every path, so IsRefreshing ends false even after a swallowed exception.
                IsRefreshing = false;
            }

        }

        #endregion
    }
}
