/*
 * Presents one personal promo offer with its date texts, amount limits and an estimated profit
 * amount. The amount it shows comes from a delegate for the shared requested amount, replaced by
 * the maximum when needed and clamped to this promo's range. RecalcMaxLoanreqAmount switches the
 * limits according to bonus use, and RecalcProfitAmount recomputes profit from the clamped amount.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using drarotor.pawn.Dto.ApiModels.Promos;
using drarotor.pawn.Dto.Loans;
using Drarotor.Pawn.Common;

namespace drarotor.pawn.ViewModels.NewLoans
{
	public class PromoItemVM : PropertyChangedImpl
	{
		private readonly Func<decimal> _getLoanreqAmount;

		bool _isSelected;
		decimal _maxLoanreqAmount;
		decimal _profitAmount;


		public PersonalPromoItemData RawData { get; }

		public bool IsSelected
		{
			get => _isSelected;
			set => Set(ref _isSelected, value);
		}

		public string Name { get; }
		public string RepaymDateText { get; }
		public string EndRepaymDateText { get; }
		public decimal SummMin { get; private set; }
		public decimal SummMax { get; private set; }
		public decimal MaxLoanreqAmount
		{
			get => _maxLoanreqAmount;
			set => Set(ref _maxLoanreqAmount, value, () => { RaisePropertyChanged(nameof(MaxLoanreqAmountText)); });
		}
		public string MaxLoanreqAmountText => $"Сумма займ - {FormatUtils.AmountWholePart(GetLoanreqAmount())} ₽";
		public decimal ProfitAmount
		{
			get => _profitAmount;
			set => Set(ref _profitAmount, value, () => { RaisePropertyChanged(nameof(ProfitAmountText)); });
		}
		public string ProfitAmountText => $"{FormatUtils.Amount(ProfitAmount, true, true)} ₽ /день";

		public PromoItemVM(PersonalPromoItemData rawData, Func<decimal> getLoanreqAmount)
		{
			_getLoanreqAmount = getLoanreqAmount;

			RawData = rawData;
			_maxLoanreqAmount = rawData.MaxLoanreqAmount;

			Name = rawData.Item.Name;
			RepaymDateText = $"Основной период до {RawData.Item.RepaymDate:dd.MM.yyyy}";
			EndRepaymDateText = $"Льготный период до {RawData.Item.EndRepaymDate:dd.MM.yyyy}";
			SummMin = rawData.SummMinCalculated;
			SummMax = rawData.SummMaxCalculated;

			// Promocode offers start out selected.
			IsSelected = rawData.Item.IsPromocode;
		}


		public void RecalcMaxLoanreqAmount(bool useBonuses)
		{
			if (useBonuses)
			{
				// Only the MaxLoanreqAmount setter notifies. SummMax changes silently and takes
				// effect the next time GetLoanreqAmount reads it.
				MaxLoanreqAmount = RawData.MaxLoanreqAmountWithBonuses;
				SummMax = RawData.SummMaxWithBonusesCalculated;
			}
			else
			{
				MaxLoanreqAmount = RawData.MaxLoanreqAmount;
				SummMax = RawData.SummMaxCalculated;
			}
		}

		public void RecalcProfitAmount(IList<SpecProfitItem> lombardSpecProfitItems)
		{
			decimal loanreq = GetLoanreqAmount();
			decimal profitPercent = RawData.Item.ProfitPercent;
			// A zero percent falls back first to the promo's own tiers that match the amount, then
			// to the lombard tiers, and otherwise stays 0. Profit is percent times amount divided
			// by 100, so 0.5 on 20000 gives 100.
			if (profitPercent == 0)
			{
				profitPercent = RawData.Item.SpecProfitItems.FirstOrDefault(spi => spi.IsHit(loanreq))?.SpecProfitPercent ?? 0;
				if (profitPercent == 0) profitPercent = lombardSpecProfitItems.FirstOrDefault(spi => spi.IsHit(loanreq))?.SpecProfitPercent ?? 0;
			}

			RaisePropertyChanged(nameof(MaxLoanreqAmountText)); // to dynamically change loanreq amount, when promo is selected
			ProfitAmount = profitPercent * loanreq / 100;
		}

		private decimal GetLoanreqAmount()
		{
			decimal loanreq = _getLoanreqAmount();
			// An unselected promo, or a zero requested amount, uses the maximum instead. The
			// result is then clamped: with a range of 1000 to 50000, a request of 70000 gives
			// 50000 and a request of 300 gives 1000.
			if (!IsSelected || loanreq == 0) loanreq = MaxLoanreqAmount;
			if (loanreq < SummMin) loanreq = SummMin;
			else if (loanreq > SummMax) loanreq = SummMax;
			return loanreq;
		}
	}
}
