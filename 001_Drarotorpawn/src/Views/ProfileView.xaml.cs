/*
 * A profile tab that shows the client's newest notification and offers contact, support,
 * navigation, loan, refresh, logout and account-deletion actions. Most handlers read the shared
 * client record in ClientService.Data and report failures through
 * CommonFunctions.SendErrorMessageAsync. The _loader spinner is shared by the first data load, the
 * support send and the covers request; for covers it also blocks repeat taps. Four bottom sheets
 * are opened and closed here. The delete-user sheet also sends MessagingCenter show and hide
 * messages so that other parts of the app can react to it.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using System.Net.Mail;

using Rg.Plugins.Popup.Services;

using RestSharp;

using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

using drarotor.pawn.Classes;
using drarotor.pawn.Dto.Mobile;
using drarotor.pawn.Dto.Sap;
using drarotor.pawn.Models;
using drarotor.pawn.Services;
using drarotor.pawn.ViewModels;
using drarotor.pawn.ViewModels.Loans;
using drarotor.pawn.Views.PromoPers;

using static Newtonsoft.Json.JsonConvert;

namespace drarotor.pawn
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ProfileView : ContentView, ISlideControl
    {
        public ProfileView()
        {
            InitializeComponent();

            _lblFio.MaxLines = 2;
            _lblFio.LineBreakMode = LineBreakMode.TailTruncation;

            // The debug token label is visible only when Config.IsRelease() returns false.
            _lblToken.IsVisible = !Config.IsRelease();

            // Initialize unsubscribes itself, so it runs once, on the first DataLoaded event after
            // construction.
            ClientService.DataLoaded += Initialize;
        }

        /// <summary>
        /// Shows the newest notification, or the empty-state frame if there is none.
        /// </summary>
        private void Initialize()
        {
            _loader.IsRunning = true;
            try
            {
                // Because of the null-conditional chain, a missing Data, ActionSet or
                // Notifications gives null, just as an empty list does. FirstOrDefault after the
                // descending sort picks the latest SendDate; with two notifications, the one sent
                // later is shown.
                var notification = ClientService.Data?.ActionSet?.Notifications
                    ?.ToList().OrderByDescending(n => n.SendDate).FirstOrDefault();
                if (notification != null)
                {
                    _notificationCaptionLabel.Text = notification.Caption;
                    _notificationMessageLabel.Text = notification.Message;
                    _notificationSendDataViewLabel.Text = notification.SendDateView;
                }
                // The two frames are exact opposites, so exactly one of them is visible.
                _noNotificationsFrame.IsVisible = notification == null;
                _notificationFrame.IsVisible = notification != null;
            }
            finally
            {
                // This runs in finally so that the one-shot unsubscribe and the spinner stop still
                // happen if filling the labels throws.
                ClientService.DataLoaded -= Initialize;
                _loader.IsRunning = false;
            }
        }

        #region Actions from Main
        /// <summary>
        /// Closes every bottom sheet. Visibility is checked before the delete sheet is hidden, so
        /// DeleteUserHideMessage is sent only when that sheet was actually open.
        /// </summary>
        public void Hide()
        {
            _bottomControl.Hide(false, null);
            _bottomUserControl.Hide(false, null);
            _bottomBonusControl.Hide(false, null);
            if (_bottomDeleteUserControl.IsVisible)
                MessagingCenter.Send(this, Config.DeleteUserHideMessage, "DeleteUserHideMessage");
            _bottomDeleteUserControl.Hide(false, null);
        }

        /// <summary>
        /// Returns true, meaning the back press is consumed, when any sheet was open; it then
        /// closes them all the same way Hide does. It returns false when no sheet was open, leaving
        /// back handling to the caller.
        /// </summary>
        public bool CancelBackButtonPress()
        {
            if (_bottomUserControl.IsVisible || _bottomControl.IsVisible || _bottomBonusControl.IsVisible || _bottomDeleteUserControl.IsVisible)
            {
                _bottomControl.Hide(false, null);
                _bottomUserControl.Hide(false, null);
                _bottomBonusControl.Hide(false, null);
                if (_bottomDeleteUserControl.IsVisible)
                    MessagingCenter.Send(this, Config.DeleteUserHideMessage, "DeleteUserHideMessage");
                _bottomDeleteUserControl.Hide(false, null);
                return true;
            }
            return false;
        }

        /// <summary>
        /// Nothing needs to happen when the slide is shown.
        /// </summary>
        public void Show() { }
        #endregion

        #region Events Handlers
        /// <summary>
        /// Every exception is swallowed, including one from a null Data or Company, so a failed
        /// dial does nothing.
        /// </summary>
        private void ZClickControl_TappedOrClickEvent(object sender, EventArgs e)
        {
            try { PhoneDialer.Open(ClientService.Data.Company.Phone); }
            catch (FeatureNotSupportedException) { }
            catch { }
        }

        /// <summary>
        /// Because this is async void, callers cannot catch its failures, so it reports them
        /// itself.
        /// </summary>
        private async void _openUri(string url)
        {
            try { await Launcher.OpenAsync(new Uri(url)); }
            catch (Exception ex)
            {
                await CommonFunctions.SendErrorMessageAsync(Navigation, ex);
            }
        }

        /// <summary>
        /// Opens an email draft to the company address with a fixed subject. If that fails for any
        /// reason, it falls back to a mailto: URI.
        /// </summary>
        private async void ZClickControl_TappedOrClickEvent_1(object sender, EventArgs e)
        {
            try { await Email.ComposeAsync("Задать вопрос", "", ClientService.Data.Company.Email); }
            catch(FeatureNotSupportedException) { _openUri("mailto:" + ClientService.Data.Company.Email); }
            catch (Exception) { _openUri("mailto:" + ClientService.Data.Company.Email); }
        }

        private void _email_TextChanged(object sender, TextChangedEventArgs e)
        {
            var email = _email.Text?.Trim();
            var comment = _comment.Text?.Trim();

            if (!string.IsNullOrEmpty(email) && _isValid(email) && !string.IsNullOrEmpty(comment))
                _sendButton.IsEnabled = true;
            else
                _sendButton.IsEnabled = false;
        }

        /// <summary>
        /// Only FormatException means invalid. Empty input throws a different exception, which is
        /// why the caller checks for empty first.
        /// </summary>
        private bool _isValid(string emailaddress)
        {
            try
            {
                new MailAddress(emailaddress);
                return true;
            }
            catch (FormatException)
            {
                return false;
            }
        }

        /// <summary>
        /// The button stays disabled during the request to prevent double sends. The untrimmed
        /// entry texts are sent along with the client's name and phone. The sheet closes only when
        /// the service returns true; on false it stays open with the button enabled again.
        /// </summary>
        private async void _sendButton_Clicked(object sender, EventArgs e)
        {
            try
            {
                _loader.IsRunning = true;
                _sendButton.IsEnabled = false;
                var result = await ClientService.SendMessage(
                    ClientService.Data.Client.Fio, ClientService.Data.Client.Phone, _email.Text, _comment.Text, "Поддержка");
                _sendButton.IsEnabled = true;
                _loader.IsRunning = false;

                if (result) _bottomControl.Hide(false, null);
            }
            catch (Exception ex)
            {
                _sendButton.IsEnabled = true;
                _loader.IsRunning = false;
                await CommonFunctions.SendErrorMessageAsync(Navigation, ex);
            }
        }

        /// <summary>
        /// Opens the support sheet with the client's email and an empty comment. Send starts
        /// disabled until the TextChanged validation passes.
        /// </summary>
        private void Button_Clicked_1(object sender, EventArgs e)
        {
            _bottomControl.Show();
            _email.Text = ClientService.Data.Client.Email;
            _comment.Text = "";
            _sendButton.IsEnabled = false;
        }

        /// <summary>
        /// Does nothing if the navigation page's current page is not MainPage.
        /// </summary>
        private void _toTicketButton_Clicked(object sender, EventArgs e)
        {
            (((Application.Current as App).MainPage as NavigationPage).CurrentPage as MainPage)?.GoToTickets();
        }

        /// <summary>
        /// The main page is reset only if the service reports that logout succeeded.
        /// </summary>
        private async void ZClickControl_TappedOrClickEvent_2(object sender, EventArgs e)
        {
            try
            {
                var result = await ClientService.Exit();
                if (result)
                    (Application.Current as App).SetMainPage(true);
            }
            catch (Exception ex)
            {
                await CommonFunctions.SendErrorMessageAsync(Navigation, ex);
            }
        }

        private async void _toChartaButton_Clicked(object sender, EventArgs e)
        {
            try
            {
                // The chat page gets the client record from the shared data.
                var page = new ChatraPage(ClientService.Data.Client);
                await Navigation.PushModalAsync(page);
            }
            catch (Exception ex)
            {
                await CommonFunctions.SendErrorMessageAsync(Navigation, ex);
            }
        }

        /// <summary>
        /// If the spinner is already running, the tap is ignored, which stops duplicate covers
        /// requests. The inner finally stops the spinner before the outer catch shows any error.
        /// </summary>
        private async void _toCoversButton_Clicked(object sender, EventArgs e)
        {
            try
            {
                if (_loader.IsRunning) return;
                _loader.IsRunning = true;
                try
                {
                    var page = new CoversPage(await ClientService.GetCoversAsync());
                    await Navigation.PushModalAsync(page);
                }
                finally
                {
                    _loader.IsRunning = false;
                }
            }
            catch (Exception ex)
            {
                await CommonFunctions.SendErrorMessageAsync(Navigation, ex);
            }
        }

        private async void _toPromosPersButton_Clicked(object sender, EventArgs e)
        {
            try
            {
                var page = new PromoPersPage();
                await Navigation.PushModalAsync(page);
            }
            catch (Exception ex)
            {
                await CommonFunctions.SendErrorMessageAsync(Navigation, ex);
            }
        }

        /// <summary>
        /// Does nothing unless the current page is MainPage.
        /// </summary>
        private void _toCalculatorButton_Clicked(object sender, EventArgs e)
        {
            (((Application.Current as App).MainPage as NavigationPage)
                .CurrentPage as MainPage)?.GotoCalculatorJewelry();
        }
        
        /// <summary>
        /// Taps are ignored until the loan state has loaded. If CheckCanUseLoans succeeds, a loan
        /// marked in progress is re-checked with CheckPartnerNotSignedLoans. Only if both are true
        /// does the in-progress loan view open with a fresh LoanModel. For example, in progress but
        /// a false partner check leads to LoanPageTemp. If CheckCanUseLoans fails, the result is
        /// shown in a popup.
        /// </summary>
        private async void _getLoanButton_Clicked(object sender, EventArgs e)
        {
            try
            {
                if (!ClientService.Data.IsLoanStateLoaded) return;

                _overlayLoader.IsVisible = true;
                try
                {
                    var result = await ClientService.CheckCanUseLoans();
                    if (result.IsSuccessful)
                    {
                        var isLoanStateInProgress = ClientService.Data.IsLoanStateInProgress;
                        if (isLoanStateInProgress)
                        {
                            isLoanStateInProgress =
                                await ClientService.CheckPartnerNotSignedLoans();
                        }

                        if (isLoanStateInProgress)
                        {
                            var page = new LoanViewPage(
                                new LoanViewPageViewModel(
                                    new LoanModel(),
                                    Navigation,
                                    true));
                            await Navigation.PushModalAsync(page);
                        }
                        else
                        {
                            var page = new LoanPageTemp();
                            await Navigation.PushModalAsync(page);
                        }
                        return;
                    }

                    // The raw "Exception" caption is replaced with a localized error title before
                    // it is displayed.
                    if (result.Caption.Equals("Exception"))
                    {
                        result.Caption = "Ошибка";
                    }
                    await PopupNavigation.Instance.PushAsync(new NotificationPopup(
                        result.Caption, result.Content));
                    return;

                }
                finally
                {
                    // The overlay hides on every path, including the early returns and thrown
                    // exceptions.
                    _overlayLoader.IsVisible = false;
                }
            }
            catch (Exception ex)
            {
                await CommonFunctions.SendErrorMessageAsync(Navigation, ex);
            }
        }

        private void _profileButton_TappedOrClickEvent(object sender, EventArgs e)
        {
            _bottomUserControl.Show();
        }

        private void _bonusButton_TappedOrClickEvent(object sender, EventArgs e)
        {
            _bottomBonusControl.Show();
        }

        private async void _refreshButton_Clicked(object sender, EventArgs e)
        {
            try
            {
                await _refresh();
            }
            catch (Exception ex)
            {
                await CommonFunctions.SendErrorMessageAsync(Navigation, ex);
            }
        }

        /// <summary>
        /// Passing false locks the delete form and starts its spinner; true reverses this. The
        /// spinner's IsRunning also acts as the "deletion in progress" flag that
        /// _deleteUser_Clicked checks.
        /// </summary>
        private void _setDeleteUserEnable(bool value)
        {
            _deleteUserReasonEntry.IsEnabled = value;
            _deleteUserCancelButton.IsEnabled = value;
            _deleteUserConfirmButton.IsEnabled = value;
            _deleteUserLoader.IsVisible = !value;
            _deleteUserLoader.IsRunning = !value;
        }

        /// <summary>
        /// Pressing Completed in the reason entry starts the same deletion as the confirm button.
        /// </summary>
        private async void _deleteUserReasonEntry_Completed(object sender, EventArgs e)
        {
            try
            {
                await _deleteUser();
            }
            catch (Exception ex)
            {
                await CommonFunctions.SendErrorMessageAsync(Navigation, ex);
            }
        }
        #endregion

        /// <summary>
        /// Clears any earlier error. The reason text is kept while a deletion is still running. The
        /// profile sheet is closed before the delete sheet opens, and the show message is sent so
        /// listeners know the sheet is up.
        /// </summary>
        private void _deleteUser_Clicked(object sender, EventArgs e)
        {
            _deleteUserErrorLabel.IsVisible = false;
            _deleteUserErrorSpan.Text = "";
            if (!_deleteUserLoader.IsRunning)
                _deleteUserReasonEntry.Text = "";
            _bottomUserControl.Hide(false, null);
            _bottomDeleteUserControl.Show();
            MessagingCenter.Send(this, Config.DeleteUserShowMessage, "DeleteUserShowMessage");
        }

        /// <summary>
        /// Sends the same hide message as Hide, so listeners see a matching close.
        /// </summary>
        private void _cancelDeleteButton_Clicked(object sender, EventArgs e)
        {
            _bottomDeleteUserControl.Hide(false, null);
            MessagingCenter.Send(this, Config.DeleteUserHideMessage, "DeleteUserHideMessage");
        }

        private async void _confirmDeleteButton_Clicked(object sender, EventArgs e)
        {
            try
            {
                await _deleteUser();
            }
            catch (Exception ex)
            {
                await CommonFunctions.SendErrorMessageAsync(Navigation, ex);
            }
        }

        /// <summary>
        /// Clears the old error and locks the form before calling the service with the partner and
        /// the reason. A null result changes nothing visible. Success resets the main page. Failure
        /// shows the first server message or a fallback text. The finally re-enables the form, and
        /// exceptions still propagate to the calling handler's catch.
        /// </summary>
        private async Task _deleteUser()
        {
            _deleteUserErrorLabel.IsVisible = false;
            _deleteUserErrorSpan.Text = "";
            _setDeleteUserEnable(false);
            try
            {
                var result = await ClientService.DeleteUser(
                    ClientService.Data.Client.Partner, _deleteUserReasonEntry.Text);

                if (result is not null)
                {
                    if (result.IsSuccess)
                        (Application.Current as App).SetMainPage(true);
                    else
                    {
                        _deleteUserErrorSpan.Text = result.Messages?.FirstOrDefault()
                                                    ?? "Ошибка при удалении аккаунта";
                        _deleteUserErrorLabel.IsVisible = true;
                    }
                }

            }
            finally
            {
                _setDeleteUserEnable(true);
            }
        }

        /// <summary>
        /// Each time the sender becomes visible, its opacity is reset to 0 and faded to 1 over 150
        /// ms. The fade is not awaited, so the handler returns at once.
        /// </summary>
        private void _actionCollectionView_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            if (e.PropertyName == nameof(IsVisible))
            {
                var cv = sender as CollectionView;
                if (cv.IsVisible)
                {
                    cv.Opacity = 0;
                    cv.FadeTo(1, 150);
                }
            }
        }

        /// <summary>
        /// The result of GetClient is stored as IsInitialized. On failure, a server error is shown
        /// and the reload broadcast is skipped. On success, ReloadDataMessage tells subscribers to
        /// refresh their data.
        /// </summary>
        private async Task _refresh()
        {
            ClientService.Data.IsInitialized = await ClientService.GetClient();
            if (!ClientService.Data.IsInitialized)
            {
                CommonFunctions.SendServerErrorMessage();
                return;
            }

            MessagingCenter.Send(this, Config.ReloadDataMessage, "update");
        }

        /// <summary>
        /// Opens notifications only when the current page is MainPage.
        /// </summary>
        private void ZClickControl_NotificationTappedOrClickEvent(object sender, object e)
        {
            (((Application.Current as App).MainPage as NavigationPage).CurrentPage as MainPage)?.GotoNotification();
        }   
    }
}
