/*
 * Backs the loan confirmation screen. Two flags must both be set before CanProceed turns true. One
 * command fetches the loan's conditions document over HTTP and passes its bytes to a platform file
 * downloader. Another command submits the loan for the given tickets through ClientService and
 * then opens the loan view. The constructor stores the loan and tickets before calling Initialize,
 * which gets a downloader, subscribes to its completion event and derives the promo label from the
 * loan. Dispose removes that subscription.
 */
using Rg.Plugins.Popup.Services;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using Xamarin.Forms;
using drarotor.pawn.Classes;
using drarotor.pawn.Dto.Loans;
using drarotor.pawn.Infrastructure;
using drarotor.pawn.Models;
using drarotor.pawn.Services;
using Command = drarotor.pawn.Infrastructure.Command;

namespace drarotor.pawn.ViewModels.Loans
{
    public class LoanConfirmPageViewModel : ViewModelBase, IDisposable
    {
        private readonly INavigation _navigation;
        private readonly IEnumerable<LoanTicketItemView> _ticketItemViews;
        private IFileDownloader _downloader;

        public LoanConfirmPageViewModel(INavigation navigation, LoanModel loan, IEnumerable<LoanTicketItemView> ticketItemViews)
        {
            _navigation = navigation;
            // The back command is built from the same navigation object that the confirm command
            // later uses for its modal push.
            NavigateBack = new NavigateBackCommand(_navigation);
            Loan = loan;
            _ticketItemViews = ticketItemViews;
            // Initialize has to run after Loan is assigned, because SetPromo reads Loan and
            // returns early when it is null.
            Initialize();
        }

        public bool Confirm
        {
            get => _confirm;
            set
            {
                // Every change recomputes CanProceed. For example, Confirm set to true while
                // ConfirmConditions is still false leaves CanProceed false.
                Set(ref _confirm, value);
                HandleCanProceed();
            }
        }

        private bool _confirm;

        public bool ConfirmConditions
        {
            get => _confirmConditions;
            set
            {
                Set(ref _confirmConditions, value);
                // Unchecking either flag drops CanProceed back to false straight away.
                HandleCanProceed();
            }
        }

        private bool _confirmConditions;

        /// <summary>
        /// Although the setter is public, the value is derived: the next change to either flag
        /// overwrites whatever was set here.
        /// </summary>
        public bool CanProceed
        {
            get => _canProceed;
            set => Set(ref _canProceed, value);
        }

        private bool _canProceed;

        public bool IsLoading
        {
            get => _isLoading;
            set => Set(ref _isLoading, value);
        }

        private bool _isLoading;

        public string Promo
        {
            get => _promo;
            set => Set(ref _promo, value);
        }

        private string _promo;

        public LoanModel Loan { get; private set; }

        public NavigateBackCommand NavigateBack { get; set; }

        /// <summary>
        /// Created on first access and cached in _downloadConditions. It does nothing when there is
        /// no loan or no conditions URL. Any exception goes to SendErrorMessageAsync with null
        /// navigation, unlike the confirm command, which passes the page's navigation.
        /// </summary>
        public Command DownloadConditions => _downloadConditions ??
                                             (_downloadConditions = new Command(async obj =>
                                             {
                                                 try
                                                 {
                                                     if (Loan != null && !string.IsNullOrEmpty(Loan.ConditionsUrl))
                                                     {
                                                         // IsLoading is raised only after the URL check, and
                                                         // the finally block clears it again even when the
                                                         // request throws.
                                                         IsLoading = true;
                                                         try
                                                         {
                                                             using (var httpClient = new HttpClient())
                                                             using (var response = await httpClient.GetAsync(Loan.ConditionsUrl))
                                                             {
                                                                 // A non-success status throws here; the outer catch
                                                                 // reports it, and no file is written.
                                                                 response.EnsureSuccessStatusCode();
                                                                 var content = await response.Content.ReadAsByteArrayAsync();
                                                                 // An empty body is skipped, so the downloader is not
                                                                 // called and no completion notification follows.
                                                                 if (content.Length > 0)
                                                                 {
                                                                     await _downloader.DownloadFileAsync(content, "Программа лояльности.pdf");
                                                                 }
                                                             }
                                                         }
                                                         finally
                                                         {
                                                             IsLoading = false;
                                                         }
                                                     }
                                                 }
                                                 catch (Exception e)
                                                 {
                                                     await CommonFunctions.SendErrorMessageAsync(null, e);
                                                 }
                                             }));

        /// <summary>
        /// Sends every ticket's Ranl together with the loan terms. On success it opens LoanViewPage
        /// modally. On failure it shows a popup of the returned messages. With no tickets it only
        /// toggles IsLoading.
        /// </summary>
        public Command ConfirmLoan => _confirmLoan ??
                                      (_confirmLoan = new Command(async obj =>
                                      {
                                          try
                                          {
                                              IsLoading = true;
                                              try
                                              {
                                                  // FirstOrDefault after the null-conditional covers
                                                  // both a null ticket sequence and an empty one.
                                                  var firstTicket = _ticketItemViews?.FirstOrDefault();
                                                  if (firstTicket != null)
                                                  {
                                                      var result = await ClientService.CreateLoan(
                                                          ClientService.Data.Client.Partner,
                                                          _ticketItemViews.Select(c => c.Ranl).ToList(),
                                                          Loan.LoanSum,
                                                          Loan.LoanRate,
                                                          Loan.EMinLoan,
                                                          Loan.Promo,
                                                          Loan.Promocode,
                                                          Loan.Bukrs,
                                                          null);

                                                      if (result.IsSuccess)
                                                      {
                                                          await _navigation.PushModalAsync(new LoanViewPage(new LoanViewPageViewModel(Loan, _navigation, false)));
                                                          // The return inside the try still runs the finally
                                                          // block, so IsLoading is cleared after the modal
                                                          // push.
                                                          return;
                                                      }

                                                      // Messages are separated by blank lines: messages
                                                      // "A" and "B" appear as "A", an empty line, then
                                                      // "B".
                                                      await PopupNavigation.Instance.PushAsync(new NotificationPopup("Ошибка", string.Join("\n\n", result.Messages), null));
                                                  }
                                              }
                                              finally
                                              {
                                                  IsLoading = false;
                                              }
                                          }
                                          catch (Exception e)
                                          {
                                              await CommonFunctions.SendErrorMessageAsync(_navigation, e);
                                          }
                                      }));

        private Command _downloadConditions;
        private Command _confirmLoan;

        private void Initialize()
        {
            // NewInstance requests a fresh downloader rather than the shared one, so the handler
            // subscribed on the next line is attached only to this view model's instance.
            _downloader = DependencyService.Get<IFileDownloader>(DependencyFetchTarget.NewInstance);
            _downloader.OnFileDownloaded += HandleOnFileDownloaded;
            SetPromo();
        }

        /// <summary>
        /// Looks up the notification service on each call and stays silent if none is registered. A
        /// saved file passes its path with the notification, and a failed save passes an empty
        /// string.
        /// </summary>
        private void HandleOnFileDownloaded(object sender, DownloadEventArgs e)
        {
            var notifier = DependencyService.Get<INotificationService>();

            if (e.FileSaved)
            {
                if (notifier != null)
                {
                    notifier.SendNotification("Загрузка завершена", e.FileName, NotifyTypeEnum.CategoryEvent, e.FilePath);
                }
            }
            else
            {
                if (notifier != null)
                {
                    notifier.SendNotification("Файл не загружен", e.FileName, NotifyTypeEnum.CategoryEvent, "");
                }
            }
        }

        /// <summary>
        /// Maps PromoState to a display label. None and NotApplied share one label, Applied and
        /// Promocode share another, and Pensioner has its own. Any other state leaves Promo at its
        /// previous value, which is null on first call.
        /// </summary>
        private void SetPromo()
        {
            if (Loan == null)
            {
                return;
            }

            if (Loan.PromoState == PromoStateEnum.None || Loan.PromoState == PromoStateEnum.NotApplied)
            {
                Promo = "Стандарт";
            }
            else if (Loan.PromoState == PromoStateEnum.Applied || Loan.PromoState == PromoStateEnum.Promocode)
            {
                Promo = "Применен промокод!";
            }
            else if (Loan.PromoState == PromoStateEnum.Pensioner)
            {
                Promo = "Пенсионер";
            }
        }

        private void HandleCanProceed()
        {
            // Both confirmations are required: true and false gives false, and only true and true
            // gives true.
            CanProceed = Confirm && ConfirmConditions;
        }

        public void Dispose()
        {
            // Unsubscribing drops the downloader's reference to this view model's handler.
            _downloader.OnFileDownloaded -= HandleOnFileDownloaded;
        }
    }
}
