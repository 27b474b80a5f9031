/*
 * Wraps one pawned item record for display on the loan page. It passes the record's fields through
 * read-only and builds the text for fineness or model, weights and cost once when constructed. It
 * also holds the selection flag that the loan page toggles and reads.
 */
using System.Collections.Generic;
using drarotor.pawn.Classes;
using drarotor.pawn.Dto.Mobile;

namespace drarotor.pawn.ViewModels.Loans
{
    public class LoanTicketItemView : BaseNotifyView
    {
        private LoanTicketItemDto _rawitem;

        private string _probeView;

        private string _probeViewCaption;

        private string _massView;

        private string _massPView;

        private string _costAView;

        private string _costAViewCent;

        private bool _isSelect;

        public LoanTicketItemView(LoanTicketItemDto value)
        {
            _rawitem = value;
            _recalc();
        }

        public string TicketSecNumb => _rawitem.TicketSecNumb;
        public string Ranl => _rawitem.Ranl;

        public string Rldepo => _rawitem.Rldepo;
        public string Sgsart => _rawitem.Sgsart;
        public string Kateg => _rawitem.Kateg;
        public int? ProbF => _rawitem.ProbF;
        public decimal Mass => _rawitem.Mass;
        public decimal MassP => _rawitem.MassP;
        public string TextDetail => _rawitem.TextDetail;
        public string Brend => _rawitem.Brend;
        public string Imei => _rawitem.Imei;
        public decimal CostV => _rawitem.CostV;
        public decimal CostA => _rawitem.CostA;
        public string OnlinePayValid => _rawitem.OnlinePayValid;
        public bool IsTech => _rawitem.IsTech;
        public decimal Profit => _rawitem.Profit;
        public string Text => _rawitem.Text;
        public string ProbeView => _probeView;

        public string ProbeViewCaption => _probeViewCaption;
        public string MassView => _massView;
        public string MassPView => _massPView;
        public string CostAView => _costAView;
        public string CostAViewCent => _costAViewCent;

        /// <summary>
        /// The setter raises a change every time, even when the value is unchanged; the loan page
        /// reads this flag to build its sums.
        /// </summary>
        public bool IsSelect
        {
            get => _isSelect;
            set
            {
                _isSelect = value;
                OnPropertyChanged(nameof(IsSelect));
            }
        }

        public string FirstRanl => _rawitem.FirstRanl;

        protected override void _recalc()
        {
            // Items with no fineness, or a fineness of 0, show the brand with the "Модель: "
            // caption; otherwise the fineness number is shown with the "Проба: " caption.
            _probeView = ProbF.GetValueOrDefault() == 0 ? Brend : ProbF.Value.ToString();
            _probeViewCaption = ProbF.GetValueOrDefault() == 0 ? "Модель: " : "Проба: ";
            // Weights are shown with two decimals in the `FormatUtils.FormatInfo` format, followed
            // by a grams suffix.
            _massView = Mass.ToString("N2", FormatUtils.FormatInfo) + " гр.";
            _massPView = MassP.ToString("N2", FormatUtils.FormatInfo) + " гр.";
            // The cost is split into two strings, one built by `FormatUtils.AmountWholePart` and
            // one by `FormatUtils.AmountFractPart`, so the view can style them separately.
            _costAView = FormatUtils.AmountWholePart(CostA);
            _costAViewCent = FormatUtils.AmountFractPart(CostA);
        }
    }
}
