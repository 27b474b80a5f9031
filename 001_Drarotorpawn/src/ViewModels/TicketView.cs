/*
 * Wraps one ticket record for display. Most properties read and write the record directly and
 * raise change notifications, including notifications for the derived names that depend on them.
 * The formatted texts, payment flags, total and colour are cached in fields that _recalc fills;
 * the constructor calls it once, so those cached values change only when _recalc runs again.
 * IsArch, IsActive and IsPaid all read the record's single State value. Infos and
 * IsLoadingTicketInfo together decide IsInfoExists, and IsInfoShowing picks the image to display.
 */
using System.Collections.ObjectModel;
using System.Linq;
using Xamarin.Forms;
using drarotor.pawn.Classes;
using drarotor.pawn.Dto;
using drarotor.pawn.Services;
using System;
using static drarotor.pawn.Services.ClientService;

namespace drarotor.pawn.ViewModels
{
	public class TicketView : BaseNotifyView
	{
		/// <summary>
		/// This is the record that the pass-through properties read and write and from which
		/// _recalc derives its cached fields.
		/// </summary>
		private Ticket _rawitem;

		private ObservableCollection<AgreementView> _agreements;

		private ObservableCollection<TicketInfoView> _infos;

		/// <summary>
		/// Recomputed by both the Infos setter and the IsLoadingTicketInfo setter, so it reflects
		/// whichever of them changed last.
		/// </summary>
		private bool _isInfoExists;

		private bool _isInfoShowing;

		private ImageSource _imgView;

		private int _imgRotation;

		/// <summary>
		/// This is filled by _recalc and exposed read-only, like the other view strings and flags
		/// below except the loading and paying flags.
		/// </summary>
		private string _longtermtekViewCollection;

		private string _loanreqView;

		private string _loanreqViewCent;

		private string _balanceLoanView;

		private string _balanceLoanViewCent;

		private string _profitView;

		private string _profitAmView;

		private string _profitAmViewCent;

		private string _profitAmViewCollection;

		private string _lcode;

		/// <summary>
		/// _recalc never touches this flag; it changes only through its setter.
		/// </summary>
		private bool _isPaying;

		private bool _isLoadingAgreements;

		private bool _isLoadingTicketInfo;

		private string _datesview;

		private bool _needPay;

		private bool _canPayPercent;

		private bool _canPayPart;

		private bool _canPayFull;

		private string _loanArchHeader;
		private string _loanHeader;
		private decimal _totalLoan;
		private string _loanreqText;
		private Color _activeColor;
		private bool _isTicketPdfShow;
		private bool _isTicketInfoShow;
		private bool _showRateUrl;
		private string _rateUrl;

		public TicketView(Ticket item)
		{
			_rawitem = item;
			// The field already starts false, so this assignment raises no notification.
			IsTicketPdfShow = false;
			// Fills every cached display field from the record; without this call the view strings
			// stay null and the payment flags stay false.
			_recalc();
		}

        public Ticket RawItem => _rawitem;

        public bool IsInfoExists => _isInfoExists;

		public bool IsInfoShowing
		{
			get { return _isInfoShowing; }
			set
			{
				_isInfoShowing = value;
				OnPropertyChanged("IsInfoShowing");

				if(IsInfoShowing) 
				{
					// Shows the first info marked IsShowing; if no info is marked, ImgView becomes
					// null.
					var img = _infos.Where(_ => _.IsShowing).FirstOrDefault();
					_imgView = img?.ImgView;
				}
				else 
				{
					_imgView = null;
				}

				// Rotation resets on every toggle, so a newly shown image always starts unrotated.
				ImgRotation = 0;

				// ImgView has no setter, so its notification is raised here after the field
				// changes.
				OnPropertyChanged("ImgView");
			}
		}

		public ImageSource ImgView => _imgView;

		public int ImgRotation
		{
			get { return _imgRotation; }
			set
			{
				_imgRotation = value;
				OnPropertyChanged("ImgRotation");
			}
		}

		public ObservableCollection<AgreementView> Agreements
		{
			get { return _agreements; }
			set
			{
				_agreements = value;
				OnPropertyChanged("Agreements");
			}
		}

		public ObservableCollection<TicketInfoView> Infos
		{
			get { return _infos; }
			set
			{
				_infos = value;
				OnPropertyChanged("Infos");

				// Info counts as present while loading as well: a null list with loading true
				// gives true, and a null list with loading false gives false, because a lifted
				// comparison with null is false.
				_isInfoExists = (_infos?.Count > 0) || _isLoadingTicketInfo;
				OnPropertyChanged("IsInfoExists");
			}
		}

		/// <summary>
		/// The pass-through setters below write the record only on a real change and then notify
		/// the property and any derived display names.
		/// </summary>
		public string Bukrs
		{
			get { return _rawitem.Bukrs; }
			set
			{
				if (_rawitem.Bukrs != value)
				{
					_rawitem.Bukrs = value;
					OnPropertyChanged("Bukrs");
				}
			}
		}

		public decimal BalanceLoan
		{
			get { return _rawitem.BalanceLoan; }
			set
			{
				if (_rawitem.BalanceLoan != value)
				{
					_rawitem.BalanceLoan = value;
					OnPropertyChanged("BalanceLoan");
				}
			}
		}

		public string SecNumb
		{
			get { return _rawitem.SecNumb; }
			set
			{
				if (_rawitem.SecNumb != value)
				{
					_rawitem.SecNumb = value;
					OnPropertyChanged("SecNumb");
				}
			}
		}

		public string Ranl
		{
			get { return _rawitem.Ranl; }
			set
			{
				if (_rawitem.Ranl != value)
				{
					_rawitem.Ranl = value;
					OnPropertyChanged("Ranl");
				}
			}
		}

		public string Rldepo
		{
			get { return _rawitem.Rldepo; }
			set
			{
				if (_rawitem.Rldepo != value)
				{
					_rawitem.Rldepo = value;
					OnPropertyChanged("Rldepo");
					// LCode is derived from Rldepo by _recalc.
					OnPropertyChanged("LCode");
				}
			}
		}

		public string Xldepo
		{
			get { return _rawitem.Xldepo; }
			set
			{
				if (_rawitem.Xldepo != value)
				{
					_rawitem.Xldepo = value;
					OnPropertyChanged("Xldepo");
				}
			}
		}

		public string IssueDate
		{
			get { return _rawitem.IssueDate; }
			set
			{
				if (_rawitem.IssueDate != value)
				{
					_rawitem.IssueDate = value;
					OnPropertyChanged("IssueDate");
					// DatesView combines IssueDate and RepaymDate, so both setters notify it.
					OnPropertyChanged("DatesView");
				}
			}
		}

		public string RepaymDate
		{
			get { return _rawitem.RepaymDate; }
			set
			{
				if (_rawitem.RepaymDate != value)
				{
					_rawitem.RepaymDate = value;
					OnPropertyChanged("RepaymDate");
					OnPropertyChanged("DatesView");
				}
			}
		}

		public string Longterm
		{
			get { return _rawitem.Longterm; }
			set
			{
				if (_rawitem.Longterm != value)
				{
					_rawitem.Longterm = value;
					OnPropertyChanged("Longterm");
				}
			}
		}

		public string Longtermtek
		{
			get { return _rawitem.Longtermtek; }
			set
			{
				if (_rawitem.Longtermtek != value)
				{
					_rawitem.Longtermtek = value;
					OnPropertyChanged("Longtermtek");
					OnPropertyChanged("LongtermtekViewCollection");
				}
			}
		}

		public bool IsCanBePaidFull
		{
			get { return _rawitem.IsCanBePaidFull; }
			set
			{
				if (_rawitem.IsCanBePaidFull != value)
				{
					_rawitem.IsCanBePaidFull = value;
					OnPropertyChanged("IsCanBePaidFull");
				}
			}
		}

		public string CanBePaidFullStartDate
		{
			get { return _rawitem.CanBePaidFullStartDate; }
			set
			{
				if (_rawitem.CanBePaidFullStartDate != value)
				{
					_rawitem.CanBePaidFullStartDate = value;
					OnPropertyChanged("CanBePaidFullStartDate");
				}
			}
		}

		public string LongtermtekViewCollection => _longtermtekViewCollection;

        public string EndRepaymDate
		{
			get { return _rawitem.EndRepaymDate; }
			set
			{
				if (_rawitem.EndRepaymDate != value)
				{
					_rawitem.EndRepaymDate = value;
					OnPropertyChanged("EndRepaymDate");
				}
			}
		}

		public string PlanNevykdate
		{
			get { return _rawitem.PlanNevykdate; }
			set
			{
				if (_rawitem.PlanNevykdate != value)
				{
					_rawitem.PlanNevykdate = value;
					OnPropertyChanged("PlanNevykdate");
				}
			}
		}

		public string PercPayValid
		{
			get { return _rawitem.PercPayValid; }
			set
			{
				if (_rawitem.PercPayValid != value)
				{
					_rawitem.PercPayValid = value;
					OnPropertyChanged("PercPayValid");
				}
			}
		}

		public string PercPayValidPr
		{
			get { return _rawitem.PercPayValidPr; }
			set
			{
				if (_rawitem.PercPayValidPr != value)
				{
					_rawitem.PercPayValidPr = value;
					OnPropertyChanged("PercPayValidPr");
				}
			}
		}

		public string PercPayValidFr
		{
			get { return _rawitem.PercPayValidFr; }
			set
			{
				if (_rawitem.PercPayValidFr != value)
				{
					_rawitem.PercPayValidFr = value;
					OnPropertyChanged("PercPayValidFr");
				}
			}
		}

		public decimal MaxSummPrPay
		{
			get { return _rawitem.MaxSummPrPay; }
			set
			{
				if (_rawitem.MaxSummPrPay != value)
				{
					_rawitem.MaxSummPrPay = value;
					OnPropertyChanged("MaxSummPrPay");
				}
			}
		}

		public decimal Loanreq
		{
			get { return _rawitem.Loanreq; }
			set
			{
				if (_rawitem.Loanreq != value)
				{
					_rawitem.Loanreq = value;
					OnPropertyChanged("Loanreq");
					OnPropertyChanged("LoanreqView");
				}
			}
		}

		public bool Agreement
		{
			get { return _rawitem.Agreement; }
			set
			{
				if (_rawitem.Agreement != value)
				{
					_rawitem.Agreement = value;
					OnPropertyChanged("Agreement");
				}
			}
		}

		public string LoanreqView => _loanreqView;

        public string LoanreqViewCent => _loanreqViewCent;

        public string BalanceLoanView => _balanceLoanView;

        public string BalanceLoanViewCent => _balanceLoanViewCent;

        public decimal Profit
		{
			get { return _rawitem.Profit; }
			set
			{
				if (_rawitem.Profit != value)
				{
					_rawitem.Profit = value;
					OnPropertyChanged("Profit");
					OnPropertyChanged("ProfitView");
				}
			}
		}

		public string ProfitView => _profitView;

        public decimal ProfitAm
		{
			get { return _rawitem.ProfitAm; }
			set
			{
				if (_rawitem.ProfitAm != value)
				{
					_rawitem.ProfitAm = value;
					OnPropertyChanged("ProfitAm");
					OnPropertyChanged("ProfitAmView");
					// NeedPay and NoNeedPay depend on the total, which includes ProfitAm, so both
					// are notified.
					OnPropertyChanged("NeedPay");
					OnPropertyChanged("NoNeedPay");
					OnPropertyChanged("ProfitAmViewCollection");
				}
			}
		}

		public string ProfitAmView => _profitAmView;

        public string ProfitAmViewCent => _profitAmViewCent;

        public string ProfitAmViewCollection => _profitAmViewCollection;

        public bool IsArch
		{
			get { return _rawitem.State == TicketStateTypeEnum.ARCHIVE; }
			set
			{
				// Only a true value takes effect: it switches the shared State and notifies all
				// three state flags. Setting false is ignored, so the state can change only by
				// setting another flag to true.
				if (value && _rawitem.State != TicketStateTypeEnum.ARCHIVE)
				{
					_rawitem.State = TicketStateTypeEnum.ARCHIVE;
					OnPropertyChanged("IsArch");
					OnPropertyChanged("IsActive");
					OnPropertyChanged("IsPaid");
				}
			}
		}

		public bool IsActive
		{
			get { return _rawitem.State == TicketStateTypeEnum.ACTIVE; }
			set
			{
				if (value && _rawitem.State != TicketStateTypeEnum.ACTIVE)
				{
					_rawitem.State = TicketStateTypeEnum.ACTIVE;
					OnPropertyChanged("IsArch");
					OnPropertyChanged("IsActive");
					OnPropertyChanged("IsPaid");
				}
			}
		}

		public bool IsPaid
		{
			get { return _rawitem.State == TicketStateTypeEnum.PAID; }
			set
			{
				if (value && _rawitem.State != TicketStateTypeEnum.PAID)
				{
					_rawitem.State = TicketStateTypeEnum.PAID;
					OnPropertyChanged("IsArch");
					OnPropertyChanged("IsActive");
					OnPropertyChanged("IsPaid");
				}
			}
		}
        public string LCode => _lcode;

        public bool IsPaying
		{
			get { return _isPaying; }
			set
			{
				if (_isPaying != value)
				{
					_isPaying = value;
					OnPropertyChanged("IsPaying");
				}
			}
		}

		public bool IsLoadingAgreements
		{
			get { return _isLoadingAgreements; }
			set
			{
				if (_isLoadingAgreements != value)
				{
					_isLoadingAgreements = value;
					OnPropertyChanged("IsLoadingAgreements");
				}
			}
		}

		public bool IsLoadingTicketInfo
		{
			get { return _isLoadingTicketInfo; }
			set
			{
				_isLoadingTicketInfo = value;
				OnPropertyChanged("IsLoadingTicketInfo");
				
				// This applies the same rule as the Infos setter, so an empty list still reports
				// info while loading.
				_isInfoExists = (_infos?.Count > 0) || _isLoadingTicketInfo;
				OnPropertyChanged("IsInfoExists");
			}
		}

		public string DatesView => _datesview;

        public bool NeedPay => _needPay;

        /// <summary>
        /// This is the negation of the cached flag, so it follows ProfitAm only after _recalc runs.
        /// </summary>
        public bool NoNeedPay => !_needPay;

        public bool CanPayPercent => _canPayPercent;

        public bool CanPayPart => _canPayPart;

        public bool CanPayFull => _canPayFull ;

        public string LoanArchHeaderView => _loanArchHeader;

        public string LoanHeaderView => _loanHeader;

        public decimal TotalLoan => _totalLoan;

        public string LoanreqText => _loanreqText;

        public Color ActiveColor => _activeColor;

        public bool IsTicketPdfShow
		{
			get
			{
				return _isTicketPdfShow;
			}
			set
			{
				if (_isTicketPdfShow != value)
				{
					_isTicketPdfShow = value;
					OnPropertyChanged("IsTicketPdfShow");
					// The negated flag reads the same field, so it is notified together with the
					// flag.
					OnPropertyChanged("IsTicketPdfNotShow");
				}
			}
		}

		public bool IsTicketPdfNotShow => !_isTicketPdfShow;

        public bool IsTicketInfoShow
		{
			get { return _isTicketInfoShow; }
			set
			{
				_isTicketInfoShow = value;
				OnPropertyChanged("IsTicketInfoShow");
			}
		}

		/// <summary>
		/// A paid ticket never counts as old, whatever the record's own flag says.
		/// </summary>
		public bool IsOld => _rawitem.State != TicketStateTypeEnum.PAID && _rawitem.IsOld;

        public bool ShowRateUrl
		{
			get { return _showRateUrl; }
			set
			{
				_showRateUrl = value;
				OnPropertyChanged("ShowRateUrl");
			}
		}

		public string RateUrl
		{
			get { return _rateUrl; }
			set
			{
				_rateUrl = value;
				OnPropertyChanged("RateUrl");
			}
		}

		/// <summary>
		/// Keeps characters 0–1, inserts "-0", then characters 4–6 and a trailing "0"; for example,
		/// "AB12345" gives "AB" + "-0" + "345" + "0" = "AB-03450". A null value or one shorter than
		/// seven characters makes the call throw, and that input is returned unchanged.
		/// </summary>
		private string _getRlDepo(string value)
		{
			try
			{
				return value.Substring(0, 2) + "-0" + value.Substring(4, 3) + "0";
			}
			catch
			{
				return value;
			}
		}
		
		/// <summary>
		/// Recomputes every cached display value from the record in one pass. The order matters:
		/// the archive header reuses the profit text, and the accrued caption and the total-based
		/// NeedPay flag reuse values computed above them.
		/// </summary>
		protected override void _recalc()
		{
			// Each payment option is enabled only when its record text trims to exactly "1"; a
			// null value gives false.
			_canPayPercent = PercPayValid?.Trim() == "1";
			_canPayPart = PercPayValidPr?.Trim() == "1";
			_canPayFull = PercPayValidFr?.Trim() == "1";

			// Each amount is split by FormatUtils into a whole-part text and a fractional-part
			// text for separate display.
			decimal value = _rawitem.Loanreq;
			_loanreqView = FormatUtils.AmountWholePart(value);
			_loanreqViewCent = FormatUtils.AmountFractPart(value);

			value = _rawitem.ProfitAm;
			_profitAmView = FormatUtils.AmountWholePart(value);
			_profitAmViewCent = FormatUtils.AmountFractPart(value);

			value = _rawitem.BalanceLoan;
			_balanceLoanView = FormatUtils.AmountWholePart(value);
			_balanceLoanViewCent = FormatUtils.AmountFractPart(value);

			// Formats profit with three decimals and the shared format info, then appends a
			// percent sign; the archive header below reuses this text.
			_profitView = _rawitem.Profit.ToString("N3", FormatUtils.FormatInfo) + "%";

			// The Russian label means "days in pledge", followed by the raw Longtermtek text.
			_longtermtekViewCollection = "дней в залоге " + _rawitem.Longtermtek;

			// The "accrued" caption uses only the whole part computed above, so cents are not
			// shown in it.
			_profitAmViewCollection = "начисленно " + _profitAmView;

			_lcode = _getRlDepo(_rawitem.Rldepo);

			// Reads "from IssueDate to RepaymDate" using the record's date strings exactly as
			// stored.
			_datesview = "от " + _rawitem.IssueDate + " по " + _rawitem.RepaymDate;

			_loanHeader = _rawitem.SecNumb + " от " + _rawitem.IssueDate + " г. ";

			_loanArchHeader = _rawitem.SecNumb + " (" + _profitView + "): ";

			// Accrued amount plus balance; for example, 150.00 + 1000.00 gives 1150.00.
			_totalLoan = _rawitem.ProfitAm + _rawitem.BalanceLoan;

			// Payment is needed only for an active ticket that is not old, has a positive total
			// and allows at least one payment option; IsActive reads State directly, so it is
			// current here.
			_needPay = IsActive && !_rawitem.IsOld && _totalLoan > decimal.Zero && (_canPayPercent || _canPayPart || _canPayFull);

			// The full requested amount is formatted by FormatUtils and followed by a rouble sign.
			_loanreqText = "" + FormatUtils.Amount(_rawitem.Loanreq) + " ₽";

			// Inactive tickets use grey; active ones use the app-wide colour.
			_activeColor = IsActive ? App.ActiveColor : Color.Gray;
			_rateUrl = _rawitem.RateUrl;
			// These fields are assigned directly rather than through the setters, so no
			// notification is raised for them here; the link shows only for a non-empty URL.
			_showRateUrl = !string.IsNullOrEmpty(_rawitem.RateUrl);
		}
    }
}
