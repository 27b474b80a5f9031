/*
 * Drives the loan flow of the page: loading the client's tickets or an already created loan,
 * selecting items, cards and cancel reasons, stepping back through the wizard, deleting a created
 * loan, and signing it by SMS code or push notification. The handlers share the _loan view model,
 * and its busy flags (IsLoanTicketsLoad, IsSinging, IsDeleting, IsNextStepLoading) are set before
 * a service call and cleared in finally blocks. Init checks first for a loan in Created status and
 * loads tickets only when none exists. Signing keeps two background tasks, a countdown guarded by
 * _token and a notification wait guarded by _notificationCheckToken; each start method does
 * nothing while its token is set, and each stop method clears the token and task so the next start
 * creates new ones. Most async void handlers catch exceptions and pass them to
 * CommonFunctions.SendErrorMessageAsync.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Xamarin.Essentials;
using Xamarin.Forms;
using drarotor.pawn.Classes;
using drarotor.pawn.Dto.Loans;
using drarotor.pawn.Dto.MobileId;
using drarotor.pawn.Dto.Sap;
using drarotor.pawn.Services;
using drarotor.pawn.ViewModels;
using drarotor.pawn.ViewModels.Loans;

namespace drarotor.pawn
{
	public partial class LoanPage : ContentPage
	{
		/// <summary>
		/// Recomputes the selected total as the sum of CostA over selected items across all
		/// tickets; for example, selected items costing 300 and 200 in two tickets give 500.
		/// CanNext is then derived from WishPrice, not from the sum just computed.
		/// </summary>
		void _changeSelectedSum()
		{
			_loan.SelectedPrice = _loan.LoanTickets
				.Sum(c => c.Items.Where(cc => cc.IsSelect).Sum(cc => cc.CostA));
			_loan.CanNext = _loan.WishPrice > 0;
		}

		/// <summary>
		/// Fetches the tickets for the current client's partner and phone and passes them to
		/// SetLoanTickets, but is skipped when the client is flagged as unable to take a loan. The
		/// loading flag is reset in finally even when the call throws, and the exception still
		/// propagates to the caller.
		/// </summary>
		public async Task _loadLoanTickets()
		{
			try
			{
				if (_loan != null && !_loan.IsClientCantTakeLanError)
				{
					_loan.IsLoanTicketsLoad = true;
					var _tickets = await ClientService.GetLoanTickets(ClientService.Data.Client.Partner, ClientService.Data.Client.Phone);
					_loan.SetLoanTickets(_tickets);
				}
			}
			finally
			{
				_loan.IsLoanTicketsLoad = false;
			}
		}

		/// <summary>
		/// Looks up the client's loans in Created status. If there is one, it loads cancel reasons,
		/// fills the page from the first loan and switches to the View step. Returns true only in
		/// that case, which tells Init not to load tickets.
		/// </summary>
		public async Task<bool> _checkLoanExists()
		{
			var _res = false;
			try
			{
				_loan.IsLoanTicketsLoad = true;
				var _loans = await ClientService.GetLoans(ClientService.Data.Client.Partner, null, null, null, LoanStatusEnum.Created);
				var _currentLoan = _loans?.FirstOrDefault();
				if (_currentLoan != null)
				{
					await _getCancelReasons();
					_setCreatedLoanInfo(_currentLoan);
					_loan.LoanStepType = LoanStepTypeEnum.View;
					_res = true;
				}
			}
			finally
			{
				_loan.IsLoanTicketsLoad = false;
			}
			return _res;
		}

		/// <summary>
		/// When ClientService.Data is null, only IsFirstLoad is set. Otherwise an existing created
		/// loan takes priority, and tickets load only when none is found. The can't-take-loan flag
		/// is cleared first because _loadLoanTickets skips loading while it is set.
		/// </summary>
		public async Task Init()
		{
			if (ClientService.Data != null)
			{
				if (await _checkLoanExists())
				{
					_loan.LoanStepType = LoanStepTypeEnum.View;
				}
				else
				{
					_loan.IsClientCantTakeLanError = false;
					await _loadLoanTickets();
				}
			}
			// Reached only when the awaited calls above did not throw.
			_loan.IsFirstLoad = true;
		}

		private void ContentPage_Appearing(object sender, EventArgs e)
		{
			MessagingCenter.Send(this, Config.LoanShowMessage, "LoanShowMessage");
		}

		/// <summary>
		/// Fades the collection view in over 150 ms each time it becomes visible, resetting opacity
		/// to 0 first. Other property changes are ignored.
		/// </summary>
		private void _loanCollectionView_PropertyChanged(object sender, PropertyChangedEventArgs e)
		{
			if (e.PropertyName == "IsVisible")
			{
				var view = (sender as Xamarin.Forms.CollectionView);
				if (view.IsVisible)
				{
					view.Opacity = 0;
					view.FadeTo(1, 150);
				}
			}
		}

		/// <summary>
		/// The refresh indicator is switched off at once and the reload runs under the page's own
		/// loading flag. On iOS the reload waits one second first.
		/// </summary>
		async void _refreshLoanTicketView_Refreshing(object sender, EventArgs e)
		{
			try
			{
				_refreshLoanTicketView.IsRefreshing = false;
				if (Device.RuntimePlatform == Device.iOS)
				{
					await Task.Delay(1000);
				}
				await _loadLoanTickets();
			}
			catch (Exception _ex)
			{
				await CommonFunctions.SendErrorMessageAsync(Navigation, _ex);
			}
		}

		/// <summary>
		/// Makes the tapped card the only selected one by matching Account. A null e skips
		/// reselection, but CanNext is still recomputed from the current selection and
		/// SelectCardChanged is still called.
		/// </summary>
		void _partnerCard_Clicked(object sender, object e)
		{
			if (_loan?.PartnerCards != null)
			{
				if (e != null)
				{
					if ((sender as ZClickControl)?.CommandParam is PartnerCardView _card)
					{
						foreach (var _item in _loan.PartnerCards)
						{
							_item.IsSelect = _item.Account == _card.Account;
						}
					}
				}
				_loan.CanNext = _loan.PartnerCards.Any(c => c.IsSelect);
				_loan.SelectCardChanged();
			}
		}

		/// <summary>
		/// Cancel reasons are a single choice: the tapped reason's Key is selected and all others
		/// are cleared. Nothing changes when e is null.
		/// </summary>
		private void _cancelReason_Clicked(object sender, object e)
		{
			if (_loan?.CancelReasons != null)
			{
				if (e != null)
				{
					if ((sender as ZClickControl)?.CommandParam is CancelReasonView _item)
					{
						foreach (var _cr in _loan.CancelReasons)
						{
							_cr.IsSelect = _cr.Key == _item.Key;
						}
					}
				}
			}
		}

		/// <summary>
		/// Toggles the tapped ticket item and recomputes the selected total.
		/// </summary>
		private void _item_Clicked(object sender, object e)
		{
			if ((sender as ZClickControl)?.CommandParam is LoanTicketItemView _item)
			{
				_item.IsSelect = !_item.IsSelect;
				_changeSelectedSum();
			}
		}

		/// <summary>
		/// Back closes an open bottom sheet first, checking the delete sheet before the confirm
		/// sheet. The modal page is popped only when neither is visible. Returning true in every
		/// case suppresses the default back handling.
		/// </summary>
		protected override bool OnBackButtonPressed()
		{
			if (_loanDeletingBottomControl.IsVisible)
			{
				_loanDeletingBottomControl.Hide();
				return true;
			}
			if (_loanConfirmBottomControl.IsVisible)
			{
				_loanConfirmBottomControl.Hide();
				return true;
			}
			Navigation.PopModalAsync();
			return true;
		}

		public void Hide()
		{
			_loanDeletingBottomControl.Hide();
		}

		/// <summary>
		/// Reuses or sends an SMS code for signing. If CheckAuthCodeExists, queried with the
		/// Notification type, returns a code, its resend delay is reused and nothing is sent.
		/// Otherwise SendAuthMessage is called with the created loan request number, and a failed
		/// response shows its messages. Both success paths set SendSms and start the countdown.
		/// </summary>
		async Task _sendSms()
		{
			// The entry is cleared and the validate button disabled up front, so the button stays
			// off until the text handler sees a code of the required length.
			_validateCodeEntry.Text = "";
			_validateCodeButton.IsEnabled = false;
			try
			{
				_loan.IsSinging = true;
				var _existingCode = await ClientService.CheckAuthCodeExists(ClientService.Data.Client.Phone, null, null, PartnerAuthOperationType.Loan, CheckAuthorizeType.Notification);
				if (_existingCode != null)
				{
					_loan.SignState = SignStateEnum.SendSms;
					_loan.ResetCodeAfter = _existingCode.ResendCodeAfter;
					_startCodeTimer();
				}
				else
				{
					var _resp = await ClientService.SendAuthMessage(ClientService.Data.Client.Partner, ClientService.Data.Client.Phone,
					_loan.CreatedLoanRequestNumber, null, PartnerAuthOperationType.Loan, false);
					if (_resp.IsSuccess)
					{
						_loan.SignState = SignStateEnum.SendSms;
						_loan.ResetCodeAfter = _resp.ResendCodeAfter;
						_startCodeTimer();
					}
					else
					{
						_setConfirmSmsError(_resp.Messages);
					}
				}
			}
			finally
			{
				_loan.IsSinging = false;
				// Focus returns to the code entry even when the calls fail.
				_validateCodeEntry.Focus();
			}
		}

		/// <summary>
		/// Acts only from state None. An existing Sms code leads into _sendSms, and an existing
		/// Notification code resumes its countdown. With no code, a 30-second countdown and the
		/// notification wait run together in state SendNotification.
		/// </summary>
		async Task _loadAuth()
		{
			if (_loan.SignState == SignStateEnum.None)
			{
				_clearConfirmSmsErrorLabel();
				try
				{
					_loan.IsSinging = true;
					var _existingCode = await ClientService.CheckAuthCodeExists(ClientService.Data.Client.Phone, null, null, PartnerAuthOperationType.Loan, null);
					if (_existingCode != null)
					{
						if (_existingCode.CodeType == CheckAuthorizeType.Sms)
						{
							await _sendSms();
						}
						else if (_existingCode.CodeType == CheckAuthorizeType.Notification)
						{
							_loan.SignState = SignStateEnum.SendSms;
							_loan.ResetCodeAfter = _existingCode.ResendCodeAfter;
							_startCodeTimer();
						}
					}
					else
					{
						// Stopping first clears both tokens; otherwise the start methods would
						// find a token still set and start nothing.
						_stopTimer();
						_stopNotificationCheckTimer();

						_loan.ResetCodeAfter = 30;
						_loan.SignState = SignStateEnum.SendNotification;
						_startCodeTimer();
						_startNotificationCheckTimer();
					}
				}
				finally
				{
					_loan.IsSinging = false;
				}
			}
		}

		/// <summary>
		/// Starts one background call to SignLoanNotification and applies its result on the main
		/// thread. Success with SignSuccess finishes the loan, any other response moves to
		/// SendNotificationGetResult, and a null result returns to None.
		/// </summary>
		void _startNotificationCheckTimer()
		{
			if (_notificationCheckToken == null)
			{
				_notificationCheckToken = new CancellationTokenSource();
				_notificationCheckTimer = Task.Run(async () =>
				{
					var _result = await ClientService.SignLoanNotification(ClientService.Data.Client.Partner, ClientService.Data.Client.Phone,
						 _loan.CreatedLoanRequestNumber, null, null, PartnerAuthOperationType.Loan);
					Device.BeginInvokeOnMainThread(() =>
					{
						// A null token means the wait was stopped while the call was in flight,
						// for example by the countdown reaching zero or by OnDisappearing, so the
						// late result is ignored.
						if (_notificationCheckToken != null)
						{
							if (_result != null)
							{
								if (_result.IsSuccess)
								{
									if (_result.SignSuccess)
									{
										_loanConfirmBottomControl.Hide();
										_loan.LoanStepType = LoanStepTypeEnum.Finish;
									}
									else
									{
										_loan.SignState = SignStateEnum.SendNotificationGetResult;
									}
								}
								else
								{
									_loan.SignState = SignStateEnum.SendNotificationGetResult;
								}
							}
							else
							{
								_loan.SignState = SignStateEnum.None;
							}
							_loan.ResetCodeAfter = 0;
							_stopNotificationCheckTimer();
						}
					});
				}, _notificationCheckToken.Token);
			}
		}

		/// <summary>
		/// Counts ResetCodeAfter down by _timerInterval seconds per tick, never below 0; for
		/// example, starting at 30 with an interval of 5, six ticks reach 0. At zero, SendSms
		/// becomes SendSmsTimeOut, SendNotification stops the notification wait and becomes
		/// SendNotificationGetResult, and the countdown stops itself.
		/// </summary>
		void _startCodeTimer()
		{
			if (_token == null)
			{
				_token = new CancellationTokenSource();
				// The local copy keeps the delay cancellable after _stopTimer nulls the field.
				// Cancelling it makes the delay throw OperationCanceledException, which breaks the
				// loop.
				var token = _token;
				_timer = Task.Run(async () =>
				{
					// The loop also ends once _stopTimer has cleared the field, because a null
					// token makes this comparison false.
					while (_token?.IsCancellationRequested == false)
					{
						try
						{
							if (_token != null)
							{
								await Task.Delay(_timerInterval * 1000, token.Token);
								_loan.ResetCodeAfter = Math.Max(_loan.ResetCodeAfter - _timerInterval, 0);
								if (_loan.ResetCodeAfter == 0)
								{
									if (_loan.SignState == SignStateEnum.SendSms)
									{
										_loan.SignState = SignStateEnum.SendSmsTimeOut;
									}
									if (_loan.SignState == SignStateEnum.SendNotification)
									{
										_stopNotificationCheckTimer();
										_loan.SignState = SignStateEnum.SendNotificationGetResult;
									}
									_stopTimer();
								}
							}
							else
							{
								break;
							}
						}
						catch (OperationCanceledException)
						{
							break;
						}
					}
				});
			}
		}

		/// <summary>
		/// Cancels and clears the countdown, but only when a task exists. Afterwards
		/// _startCodeTimer can start a fresh one.
		/// </summary>
		public void _stopTimer()
		{
			if (_timer != null)
			{
				_token?.Cancel();
				_token = null;
				_timer = null;
			}
		}

		/// <summary>
		/// Clearing the token here is also what makes an in-flight notification result be ignored.
		/// </summary>
		public void _stopNotificationCheckTimer()
		{
			if (_notificationCheckTimer != null)
			{
				_notificationCheckToken?.Cancel();
				_notificationCheckToken = null;
				_notificationCheckTimer = null;
			}
		}

		/// <summary>
		/// Downloads the created loan as a PDF named after CreatedLoanSecNum. A null file is
		/// skipped without a message.
		/// </summary>
		async void _downloadLoan_Clicked(object sender, EventArgs e)
		{
			try
			{
				_loan.IsNextStepLoading = true;
				var file = await ClientService.GetLoanPdf(_loan.CreatedLoanSecNum);
				if (file != null)
					await _downloader.DownloadFileAsync(file, $"{_loan.CreatedLoanSecNum}.pdf");
			}
			catch (Exception _ex)
			{
				await CommonFunctions.SendErrorMessageAsync(Navigation, _ex);
			}
			finally
			{
				_loan.IsNextStepLoading = false;
			}
		}

		/// <summary>
		/// Approval is a toggle, and Next is enabled exactly when approval is on.
		/// </summary>
		void _approveLoan_Clicked(object sender, EventArgs e)
		{
			_loan.IsApproved = !_loan.IsApproved;
			_loan.CanNext = _loan.IsApproved;
		}

		/// <summary>
		/// Opens the delete sheet with no reason selected and no error shown.
		/// </summary>
		void _deleteLoanButton_Clicked(object sender, EventArgs e)
		{
			foreach (var _item in _loan.CancelReasons)
			{
				_item.IsSelect = false;
			}
			_clearDeleteError();
			_loanDeletingBottomControl.Show();
		}

		/// <summary>
		/// Opens the confirm sheet and starts signing. The validate button is evaluated only when
		/// the state ended up as SendSms.
		/// </summary>
		async void _confirmLoanButton_Clicked(object sender, EventArgs e)
		{
			try
			{
				_clearConfirmSmsErrorLabel();
				_validateCodeEntry.Text = "";
				_loanConfirmBottomControl.Show();
				await _loadAuth();
				if (_loan.SignState == SignStateEnum.SendSms)
				{
					_setvalidateCodeButtonEnabled();
				}
			}
			catch (Exception _ex)
			{
				await CommonFunctions.SendErrorMessageAsync(Navigation, _ex);
			}
		}

		void _cancelDeleteButton_Clicked(object sender, EventArgs e)
		{
			_loanDeletingBottomControl.Hide();
		}

		void _cancelConfirmButton_Clicked(object sender, EventArgs e)
		{
			_loanConfirmBottomControl.Hide();
		}

		/// <summary>
		/// Deletes the created loan with the selected reason, or with none. Reason text is sent
		/// only for the Custom key. Success closes the sheet and moves to Deleted; a failed
		/// response shows its messages, and a null result shows _commonError. IsDeleting resets
		/// even on exceptions, which then reach the outer catch.
		/// </summary>
		async void _confirmDeleteButton_Clicked(object sender, EventArgs e)
		{
			try
			{
				var _currentCancelReason = _loan.CancelReasons.Where(c => c.IsSelect).FirstOrDefault();
				try
				{
					_loan.IsDeleting = true;
					_clearDeleteError();
					// The cast to a nullable type makes "no selection" send null rather than the
					// enum's default value.
					var _selectedItemKey = _currentCancelReason == null ? null : (LoanCancelReasonType?)_currentCancelReason.Key;
					var _result = await ClientService.DeleteLoan(ClientService.Data.Client.Partner, _loan.CreatedLoanRequestNumber,
						_selectedItemKey, _selectedItemKey == LoanCancelReasonType.Custom ? _currentCancelReason.Reason : null);
					if (_result != null)
					{
						if (_result.IsSuccess)
						{
							_loanDeletingBottomControl.Hide();
							_loan.LoanStepType = LoanStepTypeEnum.Deleted;
						}
						else
						{
							_setDeleteError(_result.Messages);
						}
					}
					else
					{
						_setDeleteError(new List<string> { _commonError });
					}
				}
				finally
				{
					_loan.IsDeleting = false;
				}
			}
			catch (Exception _ex)
			{
				await CommonFunctions.SendErrorMessageAsync(Navigation, _ex);
			}
		}

		void _downloadConfirmation_Clicked(object sender, EventArgs e)
		{
		}

		async void _selectItemsNextButton_Clicked(object sender, EventArgs e)
		{
			try
			{
				await _nextStep();
			}
			catch (Exception _ex)
			{
				await CommonFunctions.SendErrorMessageAsync(Navigation, _ex);
			}
		}

		async void _sendSmsAfterNotifyButton_Clicked(object sender, EventArgs e)
		{
			try
			{
				await _sendSms();
			}
			catch (Exception _ex)
			{
				await CommonFunctions.SendErrorMessageAsync(Navigation, _ex);
			}
		}

		async void _sendSmsButton_Clicked(object sender, EventArgs e)
		{
			try
			{
				await _sendSms();
			}
			catch (Exception _ex)
			{
				await CommonFunctions.SendErrorMessageAsync(Navigation, _ex);
			}
		}

		/// <summary>
		/// Moves back one step: SelectSum to SelectPz, SelectCard to SelectSum, and Confirm to
		/// SelectCard. Other steps stay unchanged, but errors are cleared and controls are
		/// refreshed in every case.
		/// </summary>
		void _prevButton_Clicked(object sender, EventArgs e)
		{
			_clearSelectPzError();
			_clearConfirmError();
			_clearConfirmSmsErrorLabel();
			if (_loan.LoanStepType == LoanStepTypeEnum.SelectSum)
			{
				_loan.LoanStepType = LoanStepTypeEnum.SelectPz;
			}
			else if (_loan.LoanStepType == LoanStepTypeEnum.Confirm)
			{
				_loan.LoanStepType = LoanStepTypeEnum.SelectCard;
			}
			else if (_loan.LoanStepType == LoanStepTypeEnum.SelectCard)
			{
				_loan.LoanStepType = LoanStepTypeEnum.SelectSum;
			}
			_updateControlsToStep();
		}

		async void _cancelButton_Clicked(object sender, EventArgs e)
		{
			try
			{
				await Navigation.PopModalAsync();
			}
			catch (Exception _ex)
			{
				await CommonFunctions.SendErrorMessageAsync(Navigation, _ex);
			}
		}

		/// <summary>
		/// Checks the trimmed entered code against the created loan request. Success stops the
		/// countdown, closes the sheet and finishes the loan, and a failure shows the returned
		/// messages. A null response changes nothing beyond the cleared error label.
		/// </summary>
		async Task _validateCode()
		{
			try
			{
				_loan.IsSinging = true;
				_clearConfirmSmsErrorLabel();
				var _resp = await ClientService.CheckSignLoanCode(ClientService.Data.Client.Partner, ClientService.Data.Client.Phone,
					_loan.CreatedLoanRequestNumber, null, _validateCodeEntry.Text?.Trim(), null, PartnerAuthOperationType.Loan, null);
				if (_resp != null)
				{
					if (_resp.IsSuccess)
					{
						_stopTimer();
						_loanConfirmBottomControl.Hide();
						_loan.LoanStepType = LoanStepTypeEnum.Finish;
					}
					else
					{
						_setConfirmSmsError(_resp.Messages);
					}
				}
			}
			finally
			{
				_loan.IsSinging = false;
			}
		}

		async void _validateCodeButton_Clicked(object sender, EventArgs e)
		{
			try
			{
				await _validateCode();
			}
			catch (Exception _ex)
			{
				await CommonFunctions.SendErrorMessageAsync(Navigation, _ex);
			}
		}

		/// <summary>
		/// Enabled only when the text length equals _validateCodeLength; null text gives false.
		/// </summary>
		void _setvalidateCodeButtonEnabled()
		{
			_validateCodeButton.IsEnabled = _validateCodeEntry.Text?.Length == _validateCodeLength;
		}

		void _code_entry_TextChanged(object sender, TextChangedEventArgs e)
		{
			_setvalidateCodeButtonEnabled();
		}

		/// <summary>
		/// Pressing Enter validates only when the code has full length and the state is SendSms, so
		/// a timed-out or notification state is not submitted.
		/// </summary>
		async void _code_entry_Completed(object sender, EventArgs e)
		{
			try
			{
				_setvalidateCodeButtonEnabled();
				if (_validateCodeButton.IsEnabled && _loan.SignState == SignStateEnum.SendSms)
				{
					await _validateCode();
				}
			}
			catch (Exception _ex)
			{
				await CommonFunctions.SendErrorMessageAsync(Navigation, _ex);
			}
		}

		public void Show()
		{

		}

		/// <summary>
		/// Both background tasks are stopped when the page disappears, so no further tick or late
		/// notification result changes _loan.
		/// </summary>
		protected override void OnDisappearing()
		{
			MessagingCenter.Send(this, Config.LoanHideMessage, "LoanHideMessage");
			_stopTimer();
			_stopNotificationCheckTimer();
		}
	}
}
