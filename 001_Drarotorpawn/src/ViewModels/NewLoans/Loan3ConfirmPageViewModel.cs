/*
 * Drives the final confirmation step of a new loan. It shows preformatted terms of the chosen
 * promo, collects two checkbox confirmations, can download the conditions PDF, and submits the
 * loan. All inputs arrive through the constructor and stay fixed; only the two confirmation flags
 * and IsLoading change afterwards. NextCommand sends the stored values to ClientService.CreateLoan
 * and opens the loan view modally on success, or shows the returned messages on failure. Downloads
 * go through a platform file downloader whose completion event raises a notification.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Threading.Tasks;
using System.Windows.Input;
using Xamarin.CommunityToolkit.ObjectModel;
using Xamarin.Forms;
using drarotor.pawn.Classes;
using drarotor.pawn.Dto.Loans;
using drarotor.pawn.Dto.Sap;
using drarotor.pawn.Services;
using drarotor.pawn.ViewModels.Loans;
using Drarotor.Pawn.Common;
using FormatUtils = Drarotor.Pawn.Common.FormatUtils;

namespace drarotor.pawn.ViewModels.NewLoans
{
	public class Loan3ConfirmPageViewModel : ViewModelBase
	{
		IFileDownloader _downloader;
		readonly IList<string> _ranls;
		readonly string _burks;
		private readonly decimal _eMinLoan;
		bool _isConditionsConfirmed;
		bool _isAgreed;



		public PersonalPromoItemData PromoItem { get; }
		public bool UseBonuses { get; }
		public decimal LoanreqAmount { get; }

		public decimal ProfitPercent { get; }
		public decimal ProfitAmount { get; }

		public string LoanreqAmountText { get; }
		public string RepaymDateText { get; }
		public string EndRepaymDateText { get; }
		public string LongtermText { get; }
		public string LongtermEndText { get; }
		public string ProfitPercentText { get; }
		public string ProfitAmountText { get; }
		public string PromoText { get; }

		public string ConditionsUrl { get; }

		/// <summary>
		/// Each confirmation setter also raises CanNext, so a button bound to it re-evaluates
		/// whenever either box is toggled. CanNext is true only when both boxes are set.
		/// </summary>
		public bool IsConditionsConfirmed
        {
			get => _isConditionsConfirmed;
			set => Set(ref _isConditionsConfirmed, value, () => { RaisePropertyChanged(nameof(CanNext)); });
        }

		public bool IsAgreed
		{
			get => _isAgreed;
			set => Set(ref _isAgreed, value, () => { RaisePropertyChanged(nameof(CanNext)); });
		}


		public bool CanNext => IsConditionsConfirmed && IsAgreed;


		ICommand _conditionsConfirmCommand;
		public ICommand ConditionsConfirmCommand => _conditionsConfirmCommand ?? (_conditionsConfirmCommand = new Command(() =>
		{
			IsConditionsConfirmed = !IsConditionsConfirmed;
		}));

		ICommand _agreeCommand;
		public ICommand AgreeCommand => _agreeCommand ?? (_agreeCommand = new Command(() =>
		{
			IsAgreed = !IsAgreed;
		}));

		ICommand _downloadConditionsCommand;
		public ICommand DownloadConditionsCommand => _downloadConditionsCommand ?? (_downloadConditionsCommand = new AsyncCommand(async () =>
		{
			// IsLoading is reset in finally whether the download succeeded, threw, or was skipped
			// for an empty URL. A non-success status throws from EnsureSuccessStatusCode and
			// reaches the error handler, and an empty body saves nothing.
			try
			{
				if (!string.IsNullOrEmpty(ConditionsUrl))
                {
					IsLoading = true;
					using (var httpClient = new HttpClient())
					{
						using (var response = await httpClient.GetAsync(ConditionsUrl))
						{
							response.EnsureSuccessStatusCode();
							var content = await response.Content.ReadAsByteArrayAsync();
							if (content.Length > 0)
							{
								// Saving completes through the downloader's OnFileDownloaded
								// event, which HandleOnFileDownloaded handles.
								await _downloader.DownloadFileAsync(content, $"Программа лояльности.pdf");
							}
						}

					}
				}
			}
			catch (Exception ex)
			{
				await CommonFunctions.SendErrorMessageAsync(_navigation, ex);
			}
			finally
			{
				IsLoading = false;
			}
		}));


		ICommand _nextCommand;
		public ICommand NextCommand => _nextCommand ?? (_nextCommand = new AsyncCommand(async () =>
		{
			try
			{
				IsLoading = true;

				// Exactly one of the two promo arguments is filled. A promocode item sends its
				// code text as secretPromoDescription, and any other promo sends its PromoSapCode
				// as promoCode.
				var createLoanResponse = await ClientService.CreateLoan(
					partner:                ClientService.Data.Client.Partner,
					ratingLoan:             ClientService.Data.ClientCover.CreditRaiting,
					ranls:                  _ranls,
					amount:                 LoanreqAmount,
					profitPercent:          ProfitPercent,
					eMinLoan:               _eMinLoan,
					promoCode:              !PromoItem.Item.IsPromocode ? PromoItem.Item.PromoSapCode : null,
					secretPromoDescription: PromoItem.Item.IsPromocode ? PromoItem.Item.Promocode : null,
					useExtraPayment:        UseBonuses,
					burks:                  _burks
				);
				string errorMessage = null;
				if (createLoanResponse.IsSuccess)
				{
					var loanViewPage = new LoanViewPage(new LoanViewPageViewModel(new Models.LoanModel(), _navigation, false));
					await _navigation.PushModalAsync(loanViewPage);
				}
				else
				{
					// Returned messages are joined with a blank line between them, so two messages
					// A and B become "A\n\nB", and all are shown in one popup.
					errorMessage = string.Join("\n\n", createLoanResponse.Messages);
				}

				if (errorMessage != null)
				{
					await CommonFunctions.ShowPopupMessage("Ошибка", errorMessage);
				}
			}
			catch (Exception ex)
			{
				await CommonFunctions.SendErrorMessageAsync(_navigation, ex);
			}
			finally
			{
				IsLoading = false;
			}
		}));


		public Loan3ConfirmPageViewModel(INavigation navigation, IList<string> ranls, string burks, decimal eMinLoan, PersonalPromoItemData promoItem, bool useBonuses, decimal loanreqAmount, decimal profitPercent, decimal profitAmount, string conditionsUrl) : base(navigation)
		{
			// NewInstance gives this view model its own downloader, so the OnFileDownloaded
			// subscription belongs to this instance alone.
			_downloader = DependencyService.Get<IFileDownloader>(DependencyFetchTarget.NewInstance);
			_downloader.OnFileDownloaded += HandleOnFileDownloaded;

			_ranls = ranls;
			_burks = burks;
			_eMinLoan = eMinLoan;
			PromoItem = promoItem;
			UseBonuses = useBonuses;
			LoanreqAmount = loanreqAmount;
			ProfitPercent = profitPercent;
			ProfitAmount = profitAmount;

			LoanreqAmountText  = FormatUtils.Amount(loanreqAmount) + " ₽";
			RepaymDateText     = promoItem.Item.RepaymDate.ToString("dd.MM.yyyy");
			EndRepaymDateText  = promoItem.Item.EndRepaymDate.ToString("dd.MM.yyyy");
			// Numeric terms are normalized through uint, so "030" becomes "30". Anything that does
			// not parse as an unsigned integer, such as "-5" or plain text, is shown unchanged.
			LongtermText       = uint.TryParse(promoItem.Item.Longterm,    out uint longterm) ? longterm.ToString() : promoItem.Item.Longterm;
			LongtermEndText    = uint.TryParse(promoItem.Item.LongtermEnd, out uint longtermEnd) ? longtermEnd.ToString() : promoItem.Item.LongtermEnd;
			ProfitPercentText  = FormatUtils.ProfitPercent(profitPercent, false) + " %";
			ProfitAmountText   = FormatUtils.Amount(profitAmount) + " ₽";
			PromoText          = promoItem.Item.IsPromocode ? "Промокод" : "Акция";

			ConditionsUrl = conditionsUrl;
		}

		void HandleOnFileDownloaded(object sender, DownloadEventArgs e)
		{
			var notificationService = DependencyService.Get<INotificationService>();
			// The notification carries the saved file path only when FileSaved is true; otherwise
			// an empty path is passed. Nothing is sent if no INotificationService is registered.
			if (e.FileSaved)
			{
				notificationService?.SendNotification("Загрузка завершена", e.FileName, NotifyTypeEnum.CategoryEvent, e.FilePath);
			}
			else
			{
				notificationService?.SendNotification("Файл не загружен", e.FileName, NotifyTypeEnum.CategoryEvent, "");
			}
		}
	}
}
