/*
 * Backs the final loan screen: it shows the loan's SecNum, downloads the loan PDF and returns to
 * the main page. The downloader is created lazily on the first download request and subscribed at
 * that moment, which is why Dispose checks it for null. Download results are reported through the
 * same notification pattern the confirmation page uses. Failures in either command are passed to
 * SendErrorMessageAsync with the page's navigation.
 */
using System;
using System.Threading.Tasks;
using Xamarin.Forms;
using drarotor.pawn.Classes;
using drarotor.pawn.Models;
using drarotor.pawn.Services;

namespace drarotor.pawn.ViewModels.Loans
{
    public class LoanFinalViewModel: ViewModelBase, IDisposable
    {
        private readonly INavigation _navigation;
        private readonly LoanModel _loanModel;

        public LoanFinalViewModel(INavigation navigation, LoanModel loanModel)
        {
            _navigation = navigation;
            _loanModel = loanModel;
            // SecNum is read without a null check here, whereas DownloadLoanPdfAsync still guards
            // the model with a null-conditional.
            SecNum = loanModel.SecNum;
        }

        public bool IsLoading
        {
            get => _isLoading;
            set => Set(ref _isLoading, value);
        }

        private bool _isLoading;


        public string SecNum
        {
            get => _secNum;
            set => Set(ref _secNum, value);
        }

        private string _secNum;

        private IFileDownloader _downloader;
        /// <summary>
        /// Created once and cached in _downloadLoan. No IsLoading indicator is set for the
        /// download.
        /// </summary>
        public Command DownloadLoanPdf => _downloadLoan ??
                                            (_downloadLoan = new Command(async obj =>
                                            {
                                                try
                                                {
                                                    await DownloadLoanPdfAsync();                                                    
                                                }
                                                catch (Exception e)
                                                {
                                                    await CommonFunctions.SendErrorMessageAsync(_navigation, e);
                                                }
                                            }));

        public Command NavigateOnMainPage => _navigateOnMainPage ??
                                       (_navigateOnMainPage = new Command(async obj =>
                                       {
                                           try
                                           {
                                               IsLoading = true;
                                               // The inner finally clears IsLoading before the
                                               // outer catch reports a navigation failure.
                                               try
                                               {
                                                   await ModalHelper.NavigateToMainPage(_navigation);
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

        public void Dispose()
        {
            // The downloader stays null when no download was ever requested, so there is nothing
            // to unsubscribe.
            if (_downloader != null)
            {
                _downloader.OnFileDownloaded -= HandleOnFileDownloaded;
            }
        }

        private Command _downloadLoan;
        private Command _navigateOnMainPage;

        private async Task DownloadLoanPdfAsync()
        {
            // The null check means later downloads reuse the same downloader, so the handler is
            // attached only once.
            if (_downloader == null)
            {
                _downloader = DependencyService.Get<IFileDownloader>(DependencyFetchTarget.NewInstance);
                _downloader.OnFileDownloaded += HandleOnFileDownloaded;
            }

            // Without a SecNum nothing is requested from the server.
            if (!string.IsNullOrEmpty(_loanModel?.SecNum))
            {
                var pdf = await ClientService.GetLoanPdf(_loanModel.SecNum);
                // A null or empty PDF from the server is silently ignored, so no file or
                // notification is produced.
                if (pdf != null && pdf.Length > 0)
                {
                    await _downloader.DownloadFileAsync(pdf, "Залоговый билет.pdf");
                }
            }
        }

        /// <summary>
        /// A saved file is announced with its path; a failed save is announced with an empty path.
        /// Nothing is shown when no notification service is registered.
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
    }
}
