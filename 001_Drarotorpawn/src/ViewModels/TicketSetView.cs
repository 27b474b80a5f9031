/*
 * Splits tickets into active and archive collections for display and computes summary strings for
 * them: counts, loan totals and profit totals, with each amount split into whole and fractional
 * text by FormatUtils. _recalc runs only from the constructor, and nothing here reruns it when the
 * collections change, so the totals reflect the tickets passed in.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Collections.ObjectModel;

namespace drarotor.pawn.ViewModels
{   
    public class TicketSetView : BaseNotifyView
    {
        /// <summary>
        /// Full active list; ActiveMainTickets is a separate collection holding only the first
        /// five, so changes to one are not mirrored in the other.
        /// </summary>
        ObservableCollection<TicketView> _activeTickets;

        ObservableCollection<TicketView> _archiveTickets; 

        ObservableCollection<TicketView> _activeMainTickets;

        string _archLoanreqView = null;

        string _archLoanreqViewCent = null;

        string _activeLoanreqView = null;

        string _activeLoanreqViewCent = null;

        string _archProfitAmView = null;

        string _archProfitAmViewCent = null;

        string _activeProfitAmView = null;

        string _activeProfitAmViewCent = null;

        string _activeCountView = null;

        string _archiveCountView = null;

        public TicketSetView(IEnumerable<TicketView> activeItem, IEnumerable<TicketView> archiveItem)
        {
            _activeTickets = new ObservableCollection<TicketView>(activeItem);

            // activeItem is enumerated a second time here, for its first five items; fewer than
            // five gives them all, so eight active tickets give five and three give three.
            _activeMainTickets = new ObservableCollection<TicketView>(activeItem.Take(5));

            _archiveTickets = new ObservableCollection<TicketView>(archiveItem);           

            _recalc();
        }

        public ObservableCollection<TicketView> ActiveTickets
        {
            get { return _activeTickets; }
        }

        public ObservableCollection<TicketView> ActiveMainTickets
        {
            get { return _activeMainTickets; }
        }

        public ObservableCollection<TicketView> ArchiveTickets
        {
            get {  return _archiveTickets; }
        }                       

        public string ArchLoanreqView
        {
            get { return _archLoanreqView; }
        }

        public string ArchLoanreqViewCent
        {
            get { return _archLoanreqViewCent; }
        }

        public string ActiveLoanreqView
        {
            get { return _activeLoanreqView; }
        }

        public string ActiveLoanreqViewCent
        {
            get { return _activeLoanreqViewCent; }
        }

        public string ArchProfitAmView
        {
            get { return _archProfitAmView; }
        }

        public string ArchProfitAmViewCent
        {
            get { return _archProfitAmViewCent; }
        }

        public string ActiveProfitAmView
        {
            get { return _activeProfitAmView; }
        }

        public string ActiveProfitAmViewCent
        {
            get { return _activeProfitAmViewCent; }
        }
        public string ActiveCountView
        {
            get { return _activeCountView; }
        }

        public string ArchiveCountView
        {
            get { return _archiveCountView; }
        }

        protected override void _recalc()
        {
            // Counts are kept as strings; an empty collection gives 0.
            _activeCountView = _activeTickets.Count().ToString();

            _archiveCountView = _archiveTickets.Count().ToString(); 

            // The archive loan total sums Loanreq over every archived ticket; an empty archive
            // sums to zero.
            var summ = _archiveTickets.Sum(t => t.Loanreq);

            // Whole and fractional parts come from the same sum, so they always describe one
            // amount.
            _archLoanreqView = Classes.FormatUtils.AmountWholePart(summ, false);

            _archLoanreqViewCent = Classes.FormatUtils.AmountFractPart(summ, true, false, false);

            // The active total uses BalanceLoan and skips paid tickets: unpaid balances of 100 and
            // 30 plus a paid 50 give 130.
            summ = _activeTickets.Where(c => !c.IsPaid).Sum(t => t.BalanceLoan);

            _activeLoanreqView = Classes.FormatUtils.AmountWholePart(summ, false);

            _activeLoanreqViewCent = Classes.FormatUtils.AmountFractPart(summ, true, false, false);


            // Archive profit includes all archived tickets, while the active profit below again
            // excludes paid ones.
            summ = _archiveTickets.Sum(t => t.ProfitAm);

            _archProfitAmView = Classes.FormatUtils.AmountWholePart(summ, false);

            _archProfitAmViewCent = Classes.FormatUtils.AmountFractPart(summ, true, false, false);

            summ = _activeTickets.Where(c => !c.IsPaid).Sum(t => t.ProfitAm);

            _activeProfitAmView = Classes.FormatUtils.AmountWholePart(summ, false);

            _activeProfitAmViewCent = Classes.FormatUtils.AmountFractPart(summ, true, false, false);
        }
    }
}
