/*
 * Drives a pawn-ticket list view with active and archived lists, an info panel and a payment
 * panel. Selecting a ticket for payment loads bank conditions, stores the ticket in _ticket and
 * resets the payment controls. From then on, _setPayVisibly and _setPayButtonVisibly recompute
 * which buttons are usable from the ticket's permissions, the entered sum, the confirmation
 * checkbox and the NeedConfirmPay state. Pay-code sending, QR payment and the info-panel buttons
 * all work on that shared _ticket, so it must be set before any of them run. Async void handlers
 * catch exceptions and report them through CommonFunctions.SendErrorMessageAsync.
 */
using System;
using System.Threading.Tasks;
using System.ComponentModel;
using Rg.Plugins.Popup.Extensions;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using drarotor.pawn.ViewModels;
using drarotor.pawn.Dto;
using drarotor.pawn.Dto.PartnerPay;
using drarotor.pawn.Classes;
using drarotor.pawn.Services;
using RestSharp;
using System.Text.Json;
using System.Collections.Generic;


namespace drarotor.pawn
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class TicketListView : ContentView, ISlideControl, IDisposable
	{
		/// <summary>
		/// Ticket currently shown in the pay or info panel; set by _showPay or _showInfo and read
		/// by every later handler.
		/// </summary>
		TicketView _ticket;
		bool _stopTimer = false;
		DateTime? _timerStartDateTime;
		BankConditions _bankConditions;
		/// <summary>
		/// Payment-type keys kept as constants next to the _selectedPaymentType state.
		/// </summary>
		const string PAYMENT_TYPE_CARD = "card";
		const string PAYMENT_TYPE_SBP = "sbp";
		SelectedPayment _selectedPaymentType = SelectedPayment.None;
		/// <summary>
		/// Backing field for NeedConfirmPay; _setPayVisibly reads it directly when deciding whether
		/// the sum entry is editable.
		/// </summary>
		bool _needConfirmPay = false;

		/// <summary>
		/// A new downloader instance per view, so the handler subscribed here belongs to this view
		/// alone.
		/// </summary>
		private IFileDownloader _downloader = DependencyService.Get<IFileDownloader>(DependencyFetchTarget.NewInstance);

        public TicketListView()
        {
            InitializeComponent();
            // Each template gets a reference back to this view as root, so item cells can reach
            // it.
            _ticketCollectionView.ItemTemplate = new DataTemplate(new ActiveTicketTemplate { root = this }.LoadDataTemplate);
            _ticketArchCollectionView.ItemTemplate = CreateTicketTemplate();
            BindableLayout.SetItemTemplate(_infosView, new DataTemplate(new TicketInfoTemplate { root = this, parentValues = new object[] { this } }.LoadDataTemplate));
            // Subscribed for the view's lifetime; Dispose removes the handler again.
            _downloader.OnFileDownloaded += OnFileDownloaded;
        }

        public void Dispose()
        {
            _downloader.OnFileDownloaded -= OnFileDownloaded;
        }

        private void OnFileDownloaded(object sender, DownloadEventArgs e)
        {
            // The service is resolved on each event and may be null, in which case no notification
            // is sent.
            var notificationService = DependencyService.Get<INotificationService>(DependencyFetchTarget.GlobalInstance);

            if (e.FileSaved)
            {
                // Only a successful save passes the file path along with the notification.
                if (notificationService != null)
                    notificationService.SendNotification("Загрузка завершена", e.FileName, NotifyTypeEnum.CategoryEvent, e.FilePath);
            }
            else
            {
                if (notificationService != null)
                    notificationService.SendNotification("Файл не загружен", e.FileName, NotifyTypeEnum.CategoryEvent, "");
            }
        }
        
        /// <summary>
        /// Builds the message shown when some payment kinds are blocked, or an empty string when no
        /// ticket is set.
        /// </summary>
        private string _getCantPayMessage()
        {
            string result = "";

            if (_ticket != null)
            {
				// With all three kinds blocked, a single generic message telling the client to
				// contact the pawnshop is returned.
				if (!_ticket.CanPayFull && !_ticket.CanPayPart && !_ticket.CanPayPercent)
				{
					result = "Для оплаты обратитесь в ломбард";
				}
				else
				{
					// Each blocked kind adds a phrase, joined with "or"; for example, with only
					// part payments allowed, the interest phrase and the full-debt phrase both
					// appear, joined once.
					List<string> text = new List<string>();

					if (!_ticket.CanPayPercent)
					{
						text.Add("процентов");
					}

					if (!_ticket.CanPayPart)
					{
						text.Add("произвольной суммы");
					}

					if (!_ticket.CanPayFull)
					{
						text.Add("всей задолженности");
					}

					result = string.Join(" или ", text);

					result = $"Для оплаты {result} обратитесь в ломбард";
				}
            }

            return result;
        }

        /// <summary>
        /// Opens the payment panel for a ticket; a null ticket does nothing, and no panel is shown
        /// if loading bank conditions throws.
        /// </summary>
        private async void _showPay(TicketView ticket)
        {
            try
            {
                if (ticket != null)
                {
                    // Bank conditions are reloaded each time the panel opens; a null result leaves
                    // both labels empty.
                    _bankConditions = await ClientService.GetBankConditions();
                    _payConfirmLabel.Text = _bankConditions != null ? _bankConditions.Header : string.Empty;
                    _payConfirmLabelUrl.Text = _bankConditions != null ? _bankConditions.Text : string.Empty;

					_ticket = ticket;

					// Any expanded info state left from a previous visit is cleared so the ticket
					// starts collapsed.
					_ticket.IsTicketPdfShow = false;
					_ticket.IsTicketInfoShow = false;

					_ticket.Infos?.Clear();
					_ticket.IsInfoShowing = false;

					_phoneNotFoundInfo.IsVisible = false;

					// Must run after _ticket is assigned, because it reads the ticket's
					// permissions and its IsPaying flag.
					_cancelPayData();

					// These branch settings come after _cancelPayData, so they override what its
					// _setPayVisibly call just enabled.
					if (_ticket.IsCanBePaidFull)
					{
						_percentButton.IsEnabled = _ticket.CanPayPercent;

						_allSumButton.IsEnabled = _ticket.CanPayFull;
						_clearSumButton.IsEnabled = _ticket.CanPayPart || string.IsNullOrEmpty(ClientService.Data.Client.Phone);

						_badPeriodLbl.IsVisible = false;

						_allSumButton.IsVisible = true;
						_clearSumButton.IsVisible = true;

						_badPeriodLbl.Text = "";

						_sumEntry.Text = "";

						// The warning is shown when at least one of the three payment kinds is
						// blocked.
						_cantPay.IsVisible = !ticket.CanPayFull || !ticket.CanPayPart || !ticket.CanPayPercent;

						if (_cantPay.IsVisible)
						{
							_cantPayInfo.Text = _getCantPayMessage();
						}

					}
					else
					{
						_percentButton.IsEnabled = false;

						_allSumButton.IsVisible = false;
						_clearSumButton.IsVisible = false;

						_badPeriodLbl.IsVisible = true;

						// Early full payment is not allowed yet, so the sum is locked to the
						// ticket's ProfitAm, formatted with two decimals.
						_sumEntry.IsEnabled = false;

						_sumEntry.Text = _ticket.ProfitAm.ToString("N2");

						_cantPay.IsVisible = false;

						_badPeriodLbl.Text = $"Осуществить полное и частичное досрочное погашение Вы можете с 7-го дня пользования займом ({_ticket.CanBePaidFullStartDate})";
					}

					_payControl.BindingContext = _ticket;
					_payControl.Show();
				}
			}
            catch (Exception exc)
            {
                await CommonFunctions.SendErrorMessageAsync(Navigation, exc);
            }
        }

		/// <summary>
		/// Opens the info panel with the same reset of expanded state, then jumps to the top
		/// without animation.
		/// </summary>
		private void _showInfo(TicketView ticket)
		{
			if (ticket != null)
			{
				_ticket = ticket;

				_ticket.IsTicketPdfShow = false;
				_ticket.IsTicketInfoShow = false;

				_ticket.Infos?.Clear();
				_ticket.IsInfoShowing = false;

				_scrollInfoView.ScrollToAsync(0, 0, false);

				_infoControl.BindingContext = _ticket;
				_infoControl.Show();
            }
        }

        /// <summary>
        /// Returns the payment panel to its initial state: timer stopped, checkbox cleared, code
        /// hidden and no payment type selected.
        /// </summary>
        private void _cancelPayData()
        {
            StopTimer();

            _payConfirm.IsChecked = false;
            _codeEntry.Text = "";

            // The setter also hides the code controls and unlocks the confirmation checkbox; it
            // has to run before _setPayVisibly, which reads _needConfirmPay.
            NeedConfirmPay = false;

            _sumErrorLabel.IsVisible = false;

            _sendCodeErrorLabel.IsVisible = false;
            _sendCodeTimer.IsVisible = false;
            _sendCodeButton.IsVisible = false;
            _errorLabel.IsVisible = false;

            _selectedPaymentType = SelectedPayment.None;

            _ticket.IsPaying = false;
            
            _setCodeInfoVisible(false);


            _setPayVisibly(true);
        }

        private async void _refreshTicketView_Refreshing(object sender, EventArgs e)
        {
            try
            {
                // The spinner is dismissed at once, and the reload runs after it.
                _refreshTicketView.IsRefreshing = false;

                if (Device.RuntimePlatform == Device.iOS)
                {
                    // On iOS the reload waits one second after the spinner is dismissed.
                    await Task.Delay(1000);
                }

                await _refresh();
            }
            catch (Exception exc)
            {
                await CommonFunctions.SendErrorMessageAsync(Navigation, exc);
            }
        }
		
		private void _activeButton_Clicked(object sender, EventArgs e)
		{
			// Only the flag in ClientService.Data is changed; the lists react to it elsewhere.
			ClientService.Data.IsArch = false;
		}

		private void _archiveButton_Clicked(object sender, EventArgs e)
		{
			ClientService.Data.IsArch = true;
		}

		private async void _ticketPdfButton_Clicked(object sender, EventArgs e)
		{
			try
			{
				// Agreements are loaded only for tickets that have one.
				if (_ticket != null && _ticket.Agreement)
				{
					_ticket.IsTicketPdfShow = true;
					_ticket.IsLoadingAgreements = true;
					try
					{
						await _refreshTicketAgreements(_ticket);
					}
					finally
					{
						_ticket.IsLoadingAgreements = false;
						// Each agreement row gets 64 units, so three agreements give 192; null
						// Agreements give a height of 1.
						_agreementsCollectionView.HeightRequest = (64 * _ticket.Agreements?.Count) ?? 1;
						// The finally block runs even when loading fails, so the loading flag is
						// cleared and the list is scrolled into view before the error is reported.
						await _scrollInfoView.ScrollToAsync(_agreementsCollectionView, ScrollToPosition.MakeVisible, true);
					}
				}
			}
			catch (Exception exc)
			{
				await CommonFunctions.SendErrorMessageAsync(Navigation, exc);
			}
		}

		private async void _ticketInfoButton_Clicked(object sender, EventArgs e)
		{
			try
			{
				if (_ticket != null)
				{
					_ticket.IsTicketInfoShow = true;
					_ticket.IsLoadingTicketInfo = true;

					try
					{
						// Photos and info are looked up by the ticket's SecNumb; a failed request
						// still clears the loading flag in the finally block.
						_ticket.Infos = await ClientService.GetZbPhotoAndInfo(_ticket.SecNumb, null);
					}
					finally
					{
						_ticket.IsLoadingTicketInfo = false;
						await _scrollInfoView.ScrollToAsync(_infosView, ScrollToPosition.MakeVisible, true);
					}
				}
			}
			catch (Exception exc)
			{
				await CommonFunctions.SendErrorMessageAsync(Navigation, exc);
			}
		}

		private async void _rateButton_Clicked(object sender, EventArgs e)
		{
			try
			{
				// Without a rate URL the button does nothing.
				if (_ticket != null && !string.IsNullOrEmpty(_ticket.RateUrl))
				{
					RateLombardPage rateLombardPage = new RateLombardPage(_ticket.RateUrl);
					await this.Navigation.PushModalAsync(rateLombardPage);
				}
			}
			catch (Exception exc)
			{
				await CommonFunctions.SendErrorMessageAsync(Navigation, exc);
			}
		}

		private void _ticketCollectionView_PropertyChanged(object sender, PropertyChangedEventArgs e)
		{
			if (e.PropertyName == Xamarin.Forms.View.IsVisibleProperty.PropertyName)
			{
				var collection = sender as CollectionView;
				if (collection.IsVisible)
				{
					// Opacity is reset to 0 each time the list becomes visible, so the 150 ms fade
					// always starts from transparent.
					collection.Opacity = 0;
					collection.FadeTo(1, 150);
				}
			}
		}

		private void _activeBorder_PropertyChanged(object sender, PropertyChangedEventArgs e)
		{
			if (e.PropertyName == Xamarin.Forms.View.IsVisibleProperty.PropertyName)
			{
				var border = sender as BoxView;
				if (border.IsVisible)
				{
					// The underline grows horizontally from zero width over 250 ms whenever it is
					// shown.
					border.ScaleX = 0;
					border.ScaleXTo(1, 250);
				}
			}
		}

		public void Hide()
		{
			// Both lists are scrolled back to their first item without animation, so the next Show
			// starts at the top.
			_ticketCollectionView.ScrollTo(0, -1, ScrollToPosition.MakeVisible, false);
			_ticketArchCollectionView.ScrollTo(0, -1, ScrollToPosition.MakeVisible, false);
			_payControl.Hide();
			_bottomControlError.Hide();
		}

        /// <summary>
        /// Returns true when the back press was handled here; the payment panel closes first, then
        /// a nested info detail, then the info panel itself.
        /// </summary>
        public bool CancelBackButtonPress()
        {
            if (_payControl.IsVisible)
            {
                _payControl.Hide();
                _bottomControlError.Hide();
                return true;
            }

            if (_infoControl.IsVisible)
            {
				if (_ticket != null && _ticket.IsInfoShowing)
				{
					_ticket.IsInfoShowing = false;
					return true;
				}

				_infoControl.Hide();
                _bottomControlError.Hide();
                return true;
            }

            return false;
        }

        public async void Show()
        {
            try
            {
                await _refresh();
            }
            catch (Exception exc)
            {
                await CommonFunctions.SendErrorMessageAsync(Navigation, exc);
            }
        }

        /// <summary>
        /// The test code is shown only in non-release builds; in release the label is never
        /// written.
        /// </summary>
        private void _setCodeInfoText(string value)
        {
            if (!Config.IsRelease())
            {
                _codeInfo.Text = value;
            }
        }

        private void _setCodeInfoVisible(bool value)
        {
            _codeInfo.IsVisible = !Config.IsRelease() && value;
        }

        /// <summary>
        /// Card payment also needs the confirmation checkbox, while SBP payment needs only a
        /// non-empty sum and no pending code.
        /// </summary>
        public void _setPayButtonVisibly(bool value)
        {
            _payButton.IsEnabled = value
                && !NeedConfirmPay
                && _sumEntry.Text?.Length > 0
                && _payConfirm.IsChecked;

            _payButton.Opacity = _payButton.IsEnabled ? 1 : 0.4;

            _paySbpButton.IsEnabled = value
                && !NeedConfirmPay
                && _sumEntry.Text?.Length > 0;

            _paySbpButton.Opacity = _paySbpButton.IsEnabled ? 1 : 0.4;

            // If the text does not parse as a decimal, the sum stays 0.
            Decimal PaySum = 0;
            if (string.IsNullOrWhiteSpace(_sumEntry.Text) == false
                && decimal.TryParse(_sumEntry.Text, out var paySum))
            {
                PaySum = paySum;
            }

            // QR payment is offered only when the entered sum equals TotalLoan exactly, the ticket
            // needs payment and full payment is allowed.
            _payQrButton.IsEnabled = value &&
                                     _ticket != null &&
                                     PaySum == _ticket.TotalLoan &&
                                     _ticket.NeedPay &&
                                     _ticket.CanPayFull;

            _payQrButton.Opacity = _payQrButton.IsEnabled ? 1 : 0.4;
        }

        /// <summary>
        /// Passing false locks every payment control, for example while a request is running; true
        /// restores them within the ticket's permissions.
        /// </summary>
        private void _setPayVisibly(bool value)
        {
            _allSumButton.IsEnabled = value && _ticket.CanPayFull;
            _clearSumButton.IsEnabled = value && (_ticket.CanPayPart || string.IsNullOrEmpty(ClientService.Data.Client.Phone));
            _percentButton.IsEnabled = value && _ticket.CanPayPercent;
            // The sum can be typed only when part payments are allowed, the client has a phone and
            // no code is being awaited.
            _sumEntry.IsEnabled = !_needConfirmPay & value && _ticket.CanPayPart && !string.IsNullOrEmpty(ClientService.Data.Client.Phone);
            _codeEntry.IsEnabled = value;

            _setPayButtonVisibly(value);
        }

        private bool NeedConfirmPay
        {
            get
            {
                return _needConfirmPay;
            }

            // Setting true shows the code input and locks the confirmation checkbox, so the
            // accepted terms cannot change while a code is awaited.
            set
            {
                _codeText.IsVisible = value;
                _codeEntry.IsVisible = value;
                _smsNotReceivedButton.IsVisible = value;
                _setCodeInfoVisible(value);

                _needConfirmPay = value;

                _payConfirm.IsEnabled = !value;
            }
        }

        private async void _sendCodeButton_Clicked(object sender, EventArgs e)
        {
            try
            {
                // Both controls are locked during the request and unlocked again on success,
                // failure and exception alike.
                _sendCodeButton.IsEnabled = false;
                _codeEntry.IsEnabled = false;

                _sendCodeErrorLabel.IsVisible = false;

                // Success requires both a true result and pay-code info stored in
                // ClientService.Data.
                if (await ClientService.SendPayCode(ClientService.Data.Client.Partner, ClientService.Data.Client.Phone, _ticket.SecNumb) && ClientService.Data.ClientPayCodeInfo != null)
                {
                    if (ClientService.Data.ClientPayCodeInfo.NeedSendMessage)
                    {
                        _sendCodeErrorLabel.IsVisible = true;
                        int startSeconds = ClientService.Data.ClientPayCodeInfo.SecondsFromCodeSent;
                        // Remaining wait equals the code lifetime minus the seconds since sending,
                        // floored at 0; with a 120 second lifetime and 45 seconds elapsed, 75
                        // remain and are shown as 01:15.
                        int seconds = Math.Max((int)(CommonConfig.PartnerAuthorizationCodeLifeTime.TotalSeconds -startSeconds), 0);

                        // The fixed date only serves to split the seconds into minutes and seconds
                        // for display.
                        var newTime = new DateTime(2000, 1, 1, 0, 0, 0).AddSeconds(seconds > 0 ? seconds : 0);

                        _sendCodeErrorLabel.Text = $"отправить ещё раз через: {newTime.Minute.ToString("00")}:{newTime.Second.ToString("00")}";
                    }

                    StartTimer();
                    _setCodeInfoText($"Проверочный код: {ClientService.Data.ClientPayCodeInfo.TempCode}");
                }
                else
                {
                    _sendCodeErrorLabel.IsVisible = true;
                    _sendCodeErrorLabel.Text = "Ошибка отправки кода";
                }

                _sendCodeButton.IsEnabled = true;
                _codeEntry.IsEnabled = true;
            }
            catch (Exception exc)
            {
                _sendCodeButton.IsEnabled = true;
                _codeEntry.IsEnabled = true;
                await CommonFunctions.SendErrorMessageAsync(Navigation, exc);
            }
        }

        private async void _payQrButton_Clicked(object sender, EventArgs e)
        {
            try
            {
                // Controls are locked and the ticket marked as paying until the finally block
                // restores them.
                _setPayVisibly(false);
                _ticket.IsPaying = true;

                try
                {
                    // The ticket is refreshed first and the QR conditions are checked again
                    // against the updated data.
                    await _updateCurrentTicketAsync();
                    Decimal PaySum = 0;
                    if (string.IsNullOrWhiteSpace(_sumEntry.Text) == false
                        && decimal.TryParse(_sumEntry.Text, out var paySum))
                    {
                        PaySum = paySum;
                    }

                    if (_ticket != null && PaySum == _ticket.TotalLoan && _ticket.NeedPay && _ticket.CanPayFull)
                    {
                        _payControl.Hide();
                        PayQrPage payPage = new PayQrPage();

                        // The QR is generated for the ticket's SecNumb and the entered sum before
                        // the page is opened.
                        await payPage.GenerateQr(_ticket.SecNumb, PaySum);
                        await this.Navigation.PushModalAsync(payPage);
                    }
                    else
                    {
                        // When the refreshed ticket no longer qualifies, an error saying the
                        // ticket cannot be paid by transfer is shown inside the panel instead.
                        _errorSpan.Text = "Залоговый билет нельзя оплатить переводом";
                        _errorLabel.IsVisible = true;
                    }
                }
                finally
                {
                    _setPayVisibly(true);
                    _ticket.IsPaying = false;
                }
            }
            catch (Exception exc)
            {
                await CommonFunctions.SendErrorMessageAsync(Navigation, exc);
            }
        }
    }
}
