/*
 * Holds the item view models of one loan ticket and keeps LoanreqAmount equal to the sum of their
 * CostA values.
 */
using System.Collections.Generic;
using System.Linq;
using drarotor.pawn.Classes;
using drarotor.pawn.Dto.Mobile;
using Drarotor.Pawn.Common;
using FormatUtils = Drarotor.Pawn.Common.FormatUtils;

namespace drarotor.pawn.ViewModels.NewLoans
{
	public class LoanTicketVM : PropertyChangedImpl
	{
		private readonly LoanTicketDto _rawTicket;

		public string SecNumb
		{
			get => _rawTicket.SecNumb;
		}

		public string ZbStoredate
		{
			get => _rawTicket.ZbStoredate;
		}
		public string ZbStEndDate
		{
			get => _rawTicket.ZbStEndDate;
		}
		public string ZbXldepo
		{
			get => _rawTicket.ZbXldepo;
		}

		public string Identity
		{
			get => _rawTicket.Identity;
		}

		decimal _loanreqAmount;
		public decimal LoanreqAmount
		{
			get => _loanreqAmount;
			private set => Set(ref _loanreqAmount, value, () => { RaisePropertiesChanged(nameof(LoanreqAmountDisplayWholePart), nameof(LoanreqAmountDisplayFractPart)); });
		}

		public string LoanreqAmountDisplayWholePart
		{
			get => FormatUtils.AmountWholePart(LoanreqAmount);
		}
		public string LoanreqAmountDisplayFractPart
		{
			get => FormatUtils.AmountFractPart(LoanreqAmount, true);
		}

		public IList<LoanTicketItemVM> Items { get; }


		public LoanTicketVM(LoanTicketDto rawTicket)
		{
			_rawTicket = rawTicket;

			decimal loanreqAmount = 0;
			// The running sum is filled inside Select, so ToList must run before the total is
			// read; a lazy query would leave the total at 0. Each item receives this ticket as its
			// parent.
			Items = rawTicket.Items
				.Select(item =>
				{
					var itemVM = new LoanTicketItemVM(this, item);
					loanreqAmount += item.CostA;
					return itemVM;
				})
				.ToList();
			_loanreqAmount = loanreqAmount;
		}


		public void OnPromocodeChanged(System.Collections.Generic.IDictionary<string, decimal> promocodePrices)
		{
			// Each item reprices itself first, and the total is then rebuilt from the new values:
			// items at 1000 and 500, with the first repriced to 1200, give 1700. The setter then
			// refreshes both display parts.
			decimal loanreqAmount = 0;

			foreach (var item in Items)
			{
				item.OnPromocodeChanged(promocodePrices);
				loanreqAmount += item.CostA;
			}

			LoanreqAmount = loanreqAmount;
		}
	}
}
