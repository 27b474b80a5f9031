/*
 * Shows a client's cover amounts and bonus list from a ClientCoverDto given to the constructor,
 * and lets the user download a PDF by tapping the credit rating label. The page is its own binding
 * context, so the Cover properties feed the XAML directly. Each appearance re-attaches the
 * download handler and runs Initialize, which copies the DTO values onto the page. The downloader
 * reports results through OnFileDownloaded, which raises a local notification.
 */
using System;
using System.Net.Http;
using System.Threading.Tasks;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using drarotor.pawn.Classes;
using drarotor.pawn.Services;
using drarotor.pawn.Dto.Partner;

namespace drarotor.pawn
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class CoversPage : ContentPage
    {
        /// <summary>
        /// Backing fields for the bindable Cover properties; each setter raises PropertyChanged so
        /// the bound views refresh.
        /// </summary>
        private decimal _cover;
        private decimal _coverAll;
        private decimal _coverExtra;
        private readonly ClientCoverDto _covers;

        public decimal Cover
        {
            get => _cover;
            set
            {
                _cover = value;
                OnPropertyChanged(nameof(Cover));
            }
        }

        public decimal CoverAll
        {
            get => _coverAll;
            set
            {
                _coverAll = value;
                OnPropertyChanged(nameof(CoverAll));
            }
        }

        public decimal CoverExtra
        {
            get => _coverExtra;
            set
            {
                _coverExtra = value;
                OnPropertyChanged(nameof(CoverExtra));
            }
        }

        private bool _isLoaded;
        private Command _initialize;
        /// <summary>
        /// NewInstance gives this page its own downloader, so its event subscriptions are not
        /// shared with other pages.
        /// </summary>
        private readonly IFileDownloader _downloader = DependencyService.Get<IFileDownloader>(DependencyFetchTarget.NewInstance);

        public CoversPage(ClientCoverDto covers)
        {
            InitializeComponent();

            BindingContext = this;

            _covers = covers;

            // Any WebViewNavigated message, from any sender, marks the page loaded, so later
            // Initialize runs no longer show the indicator.
            MessagingCenter.Subscribe<object>(this, "WebViewNavigated", sender =>
            {
                _isLoaded = true;
                _isLoading = false;
            });
            
            _downloader.OnFileDownloaded += OnFileDownloaded;
        }

        private async void ZClickControl_CreditRatingLabelTap(object sender, EventArgs e)
        {
            try
            {
                // The inner finally always restores the label and stops the loader, even when the
                // outer catch then reports the error.
                _creditRatingLabel.IsVisible = false;
                _loader.IsRunning = true;

                try
                {
                    var url = await ClientService.GetRaitingInfoUrlAsync();
                
                    using var client = new HttpClient();
                    using var response = await client.GetAsync(url);
                    // A non-success status throws here, so an error response is never saved as the
                    // PDF.
                    response.EnsureSuccessStatusCode();
                    var fileBytes = await response.Content.ReadAsByteArrayAsync();
                    // The result of the save arrives through the OnFileDownloaded event, not as a
                    // return value.
                    await _downloader.DownloadFileAsync(fileBytes, "Программа лояльности.pdf");
                }
                finally
                {
                    _creditRatingLabel.IsVisible = true;
                    _loader.IsRunning = false;
                }
            }
            catch (Exception ex)
            {
                await CommonFunctions.SendErrorMessageAsync(Navigation, ex);
            }
        }

        /// <summary>
        /// The setter only drives the indicator's running and visible state; the value itself is
        /// not stored.
        /// </summary>
        private bool _isLoading
        {
            get => _isLoading;
            set {
                _isLoadingIndicator.IsRunning = value;
                _isLoadingIndicator.IsVisible = value;
            }
        }

        private async void _cancelButton_Clicked(object sender, EventArgs e)
        {
            try
            {
                await Navigation.PopModalAsync();
            }
            catch (Exception exception)
            {
                await CommonFunctions.SendErrorMessageAsync(Navigation, exception);
            }
        }

        private void ContentPage_Appearing(object sender, EventArgs e)
        {
            // Removing first keeps exactly one subscription; the constructor already attached one,
            // so without this the first appearance would notify twice.
            _downloader.OnFileDownloaded -= OnFileDownloaded;
            _downloader.OnFileDownloaded += OnFileDownloaded;
            Initialize.Execute(null);
        }

        protected override void OnDisappearing()
        {
            base.OnDisappearing();
            // Detaching here means a download that finishes after the page is gone raises no
            // notification.
            _downloader.OnFileDownloaded -= OnFileDownloaded;
        }

        private void ContentPage_Disappearing(object sender, EventArgs e)
        {
            _isLoading = false;
            MessagingCenter.Send(this, Config.ChatraPageHideMessage, "ChatraPageHide");
        }

        private void OnFileDownloaded(object sender, DownloadEventArgs e)
        {
            var notificationManager = DependencyService.Get<INotificationService>();
            // The file path is passed only on success; a failure sends an empty path. The
            // null-conditional call skips notifying when no service is registered.
            if (e.FileSaved)
            {
                notificationManager?.SendNotification("Загрузка завершена", e.FileName, NotifyTypeEnum.CategoryEvent, e.FilePath);
            }
            else
            {
                notificationManager?.SendNotification("Файл не загружен", e.FileName, NotifyTypeEnum.CategoryEvent, "");
            }
        }

        /// <summary>
        /// Created once and cached in _initialize, then run on every appearance, re-reading the
        /// same DTO.
        /// </summary>
        public Command Initialize => _initialize ?? (_initialize = new Command(async obj =>
        {
            try
            {
                // The indicator is shown only before the first WebViewNavigated message; the
                // finally hides it again after the assignments.
                if (!_isLoaded)
                { 
                    _isLoading = true;
                }
               
                try
                {
                    Cover = _covers.Cover;
                    CoverAll = _covers.CoverAll;
                    CoverExtra = _covers.CoverExtra;
                    _creditRatingLabel.Text = _covers.CreditRaiting;

                    BindableLayout.SetItemsSource(_bonusInfos, _covers.BonusInfos);
                }
                finally
                {
                    _isLoading = false;
                }
            }
            catch (Exception ex)
            {
                await CommonFunctions.SendErrorMessageAsync(Navigation, ex);
            }
        }));
    }
}
