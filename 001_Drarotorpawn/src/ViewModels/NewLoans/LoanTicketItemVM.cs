/*
 * Wraps one pledged item of a loan ticket for display. Most properties pass straight through to
 * the DTO, masses get a two-decimal gram label, and CostA holds the item's current valuation,
 * which promocode prices can replace. The item's photo and info are fetched through a lock and
 * cached per item.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using Xamarin.Forms;
using drarotor.pawn.Classes;
using drarotor.pawn.Dto.Mobile;
using drarotor.pawn.Dto.Sap;
using drarotor.pawn.Services;
using drarotor.pawn.Views;
using Drarotor.Pawn.Common;
using FormatUtils = Drarotor.Pawn.Common.FormatUtils;

namespace drarotor.pawn.ViewModels.NewLoans
{
	public class LoanTicketItemVM : PropertyChangedImpl
	{
		private TicketInfoView _infoView;


		public LoanTicketItemDto RawItem { get; }
		public LoanTicketVM TicketVM { get; }

		public string TicketSecNumb => RawItem.TicketSecNumb;

		bool _isSelected;
		public bool IsSelected
        {
			get => _isSelected;
			set => Set(ref _isSelected, value);
		}

		decimal _costA;
		public string Text => RawItem.Text;
		public string FirstRanl => RawItem.FirstRanl;
		public string Ranl => RawItem.Ranl;
		public bool IsTech => RawItem.IsTech;
		public int? ProbF => RawItem.ProbF;
		public string Brend => RawItem.Brend;
		public decimal Mass => RawItem.Mass;
		public string MassDisplay => Mass.ToString("N2", FormatUtils.FormatInfo) + " гр.";
		public decimal MassP => RawItem.MassP;
		public string MassPDisplay => MassP.ToString("N2", FormatUtils.FormatInfo) + " гр.";
		public string TextDetail => RawItem.TextDetail;
		public decimal CostA
		{
			get => _costA;
			set => Set(ref _costA, value, () => { RaisePropertiesChanged(nameof(CostADisplayWholePart), nameof(CostADisplayFractPart)); });
		}
		public string CostADisplayWholePart => FormatUtils.AmountWholePart(CostA);
		public string CostADisplayFractPart => FormatUtils.AmountFractPart(CostA, true);

		readonly SemaphoreSlimLock _infoLock = new SemaphoreSlimLock();


		public LoanTicketItemVM(LoanTicketVM ticketVM, LoanTicketItemDto item)
		{
			TicketVM = ticketVM;
			RawItem = item;
			// The backing field is set directly so that construction raises no change
			// notifications.
			_costA = item.CostA;

			try
			{
				// Starts the photo fetch without awaiting it. Later GetInfoView callers wait on
				// the same lock and reuse the cached result.
				GetInfoView();
			}
			catch
			{
			}
		}


		//Photos
		public async Task<TicketInfoView> GetInfoView()
		{
			// The lock lets only one caller fetch at a time, so concurrent calls share a single
			// request. A null first result is not cached, so the next call fetches again.
			using (await _infoLock.LockAsync())
			{
				if (_infoView == null)
				{
					var zbPhotoList = await ClientService.GetZbPhotoAndInfo(TicketSecNumb, Ranl);
					_infoView = zbPhotoList.FirstOrDefault();
				}
				return _infoView;
			}
		}

		public void OnPromocodeChanged(System.Collections.Generic.IDictionary<string, decimal> promocodePrices)
		{
			// The price is looked up by Ranl: with {"R1": 900} and Ranl "R1" the cost becomes 900.
			// A missing key or a null dictionary restores the DTO's CostA.
			CostA = promocodePrices != null && promocodePrices.TryGetValue(Ranl, out decimal cost) ? cost : RawItem.CostA;
		}
	}
}
