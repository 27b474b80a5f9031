using System;
using System.Linq;
using System.Timers;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using drarotor.pawn.Classes;
using drarotor.pawn.Dto;
using drarotor.pawn.Services;
using drarotor.pawn.ViewModels;

namespace drarotor.pawn
{
    /// <summary>
    /// Компонент списка активных билетов
    /// </summary>
    public partial class TicketListView : ContentView, ISlideControl
    {
        private enum SelectedPayment
        {
            None,
            Card,
            Sbp
        }

        /// <summary>
        /// Нажата кнопка оплаты через СБП
        /// </summary>
        /// <param name="sender">Объект-инициатор.</param>
        /// <param name="e">Данные события.</param>
        private async void _paySbpButton_Clicked(object sender, EventArgs e)
        {
            try
            {
                // блокируем все элементы
                _setPayVisibly(false);
                _ticket.IsPaying = true;
                _selectedPaymentType = SelectedPayment.Sbp;
                try
                {
                    // Обновляем инфо о билете из кеша, перед отправкой
                    await _updateCurrentTicketAsync();

                    // проверка работы
                    var allowWork = await ClientService.CheckAllowedWork();
                    _sumErrorLabel.IsVisible = false;
                    if (allowWork?.CanWork == false)
                    {
                        var serverClosePage = new ServerClosePage(allowWork.Message);
                        await Navigation.PushModalAsync(serverClosePage);
                        return;
                    }

                    var paySumCode = "";
                    var paySumStateCode = _check(_sumEntry.Text, out var paySum, _ticket.IsCanBePaidFull);
                    if (paySumStateCode != CheckPaySumResultTypeEnum.Ok)
                    {
                        switch (paySumStateCode)
                        {
                            case CheckPaySumResultTypeEnum.MoreThanTotal:
                                _sumErrorLabel.Text = "*сумма должна быть не более: " + _ticket.TotalLoan.ToString("N2") + " ₽";
                                break;
                            case CheckPaySumResultTypeEnum.LessThenPersent:
                                _sumErrorLabel.Text = "*сумма должна быть не менее: " + _ticket.ProfitAm.ToString("N2") + " ₽";
                                break;
                            case CheckPaySumResultTypeEnum.LessMinSum:
                                _sumErrorLabel.Text = "*сумма должна быть не менее: 1 ₽";
                                break;
                            case CheckPaySumResultTypeEnum.PaydFuellError:
                                _sumErrorLabel.Text = "*сумма должна быть равна процентам: " + _ticket.ProfitAm.ToString("N2") + " ₽";
                                break;
                            case CheckPaySumResultTypeEnum.MoreThenMaxSummPrPay:
                                _sumErrorLabel.Text = "*недопустимая сумма оплаты. Погасите всю задолженность либо оплатите меньшую сумму.";
                                break;
                            case CheckPaySumResultTypeEnum.CantPayFullError:
                                _sumErrorLabel.Text = "*невозможно совершить полную оплату.";
                                break;
                            case CheckPaySumResultTypeEnum.CantPayPartError:
                                _sumErrorLabel.Text = "*невозможно совершить частичную оплату.";
                                break;
                        }
                        _sumErrorLabel.IsVisible = true;
                        return;
                    }
                    //если сумма больше процентов и не равна общему займу - отправка кода при необходимости
                    if ((paySum > _ticket.ProfitAm) && (paySum != _ticket.TotalLoan))
                    {
                        if (NeedConfirmPay)
                        {
                            //проверка кода
                            if (!await ClientService.AuthPayCode(ClientService.Data.Client.Partner, ClientService.Data.Client.Phone, _ticket.SecNumb, _codeEntry.Text))
                            {
                                _errorSpan.Text = "Код не верен";
                                _errorLabel.IsVisible = true;
                                return;
                            }
                            paySumCode = _codeEntry.Text;
                        }
                        else
                        {
                            //отправка кода на сервер
                            if (!String.IsNullOrEmpty(ClientService.Data.Client.Phone))
                            {
                                string sPhone = long.Parse(ClientService.Data.Client.Phone.Substring(ClientService.Data.Client.Phone.Length - 4, 4)).ToString("+7(XXX)XXX-00-00");
                                if (await ClientService.SendPayCode(ClientService.Data.Client.Partner, ClientService.Data.Client.Phone, _ticket.SecNumb) && ClientService.Data.ClientPayCodeInfo != null)
                                {
                                    _codeText.Text = "На телефон " + sPhone + " отправлено СМС с кодом";
                                    NeedConfirmPay = true;
#if DEBUG
                                    _setCodeInfoText("Проверочный код: " + ClientService.Data.ClientPayCodeInfo.TempCode);
#endif
                                    StartTimer();
                                    _codeEntry.Focus();
                                    return;
                                }
                                _sendCodeErrorLabel.IsVisible = true;
                                _sendCodeErrorLabel.Text = "Ошибка отправки кода";
                            }
                            return;
                        }
                    }

                    //если сумма в пределах от процентов до общего займа - переход к оплате
                    if ((_ticket.NeedPay) && (paySum >= _ticket.ProfitAm) && (paySum <= _ticket.TotalLoan))
                    {
                        _payControl.Hide(false, null);
                        PayPage payPage = new PayPage();

                        if (await payPage.SetTicket(_ticket, ClientService.Data.Client, paySum, paySumCode, PAYMENT_TYPE_SBP))
                        {
                            _selectedPaymentType = SelectedPayment.None;
                            await Navigation.PushModalAsync(payPage);
                        }
                        else
                        {
                            _payControl.Show();
                        }

                        return;
                    }

                    _payControl.Hide(false, null);
                }
                finally
                {
                    _setPayVisibly(true);
                    _ticket.IsPaying = false;
                }

            }
            catch (Exception ex)
            {
                await CommonFunctions.SendErrorMessageAsync(Navigation, ex);
            }
        }

        /// <summary>
        /// Нажата кнопка оплаты через банк
        /// </summary>
        /// <param name="sender">Объект-инициатор.</param>
        /// <param name="e">Данные события.</param>
        private async void _payButton_Clicked(object sender, EventArgs e)
        {
            try
            {
                // блокируем все элементы
                _setPayVisibly(false);
                _ticket.IsPaying = true;
                _selectedPaymentType = SelectedPayment.Card;
                try
                {
                    // Обновляем инфо о билете из кеша, перед отправкой
                    await _updateCurrentTicketAsync();

                    // проверка работы
                    var allowWork = await ClientService.CheckAllowedWork();
                    _sumErrorLabel.IsVisible = false;
                    if (allowWork?.CanWork == false)
                    {
                        var serverClosePage = new ServerClosePage(allowWork.Message);
                        await Navigation.PushModalAsync(serverClosePage);
                        return;
                    }

                    var paySumCode = "";

                    var paySumStateCode = _check(_sumEntry.Text, out var paySum, _ticket.IsCanBePaidFull);
                    if (paySumStateCode != CheckPaySumResultTypeEnum.Ok)
                    {
                        switch (paySumStateCode)
                        {
                            case CheckPaySumResultTypeEnum.MoreThanTotal:
                                _sumErrorLabel.Text = "*сумма должна быть не более: " + _ticket.TotalLoan.ToString("N2") + " ₽";
                                break;
                            case CheckPaySumResultTypeEnum.LessThenPersent:
                                _sumErrorLabel.Text = "*сумма должна быть не менее: " + _ticket.ProfitAm.ToString("N2") + " ₽";
                                break;
                            case CheckPaySumResultTypeEnum.LessMinSum:
                                _sumErrorLabel.Text = "*сумма должна быть не менее: 1 ₽";
                                break;
                            case CheckPaySumResultTypeEnum.PaydFuellError:
                                _sumErrorLabel.Text = "*сумма должна быть равна процентам: " + _ticket.ProfitAm.ToString("N2") + " ₽";
                                break;
                            case CheckPaySumResultTypeEnum.MoreThenMaxSummPrPay:
                                _sumErrorLabel.Text = "*недопустимая сумма оплаты. Погасите всю задолженность либо оплатите меньшую сумму.";
                                break;
                            case CheckPaySumResultTypeEnum.CantPayFullError:
                                _sumErrorLabel.Text = "*невозможно совершить полную оплату.";
                                break;
                            case CheckPaySumResultTypeEnum.CantPayPartError:
                                _sumErrorLabel.Text = "*невозможно совершить частичную оплату.";
                                break;
                        }
                        _sumErrorLabel.IsVisible = true;
                        return;
                    }
                    //если сумма больше процентов и не равна общему займу - отправка кода при необходимости
                    if ((paySum > _ticket.ProfitAm) && (paySum != _ticket.TotalLoan))
                    {
                        if (NeedConfirmPay)
                        {
                            //проверка кода
                            if (!await ClientService.AuthPayCode(ClientService.Data.Client.Partner, ClientService.Data.Client.Phone, _ticket.SecNumb, _codeEntry.Text))
                            {
                                _errorSpan.Text = "Код не верен";
                                _errorLabel.IsVisible = true;
                                return;
                            }
                            paySumCode = _codeEntry.Text;
                        }
                        else
                        {
                            //отправка кода на сервер
                            if (!String.IsNullOrEmpty(ClientService.Data.Client.Phone))
                            {
                                string sPhone = long.Parse(ClientService.Data.Client.Phone.Substring(ClientService.Data.Client.Phone.Length - 4, 4)).ToString("+7(XXX)XXX-00-00");
                                if (await ClientService.SendPayCode(ClientService.Data.Client.Partner, ClientService.Data.Client.Phone, _ticket.SecNumb) && ClientService.Data.ClientPayCodeInfo != null)
                                {
                                    _codeText.Text = "На телефон " + sPhone + " отправлено СМС с кодом";
                                    NeedConfirmPay = true;
#if DEBUG
                                    _setCodeInfoText("Проверочный код: " + ClientService.Data.ClientPayCodeInfo.TempCode);
#endif
                                    StartTimer();
                                    _codeEntry.Focus();
                                    return;
                                }
                                _sendCodeErrorLabel.IsVisible = true;
                                _sendCodeErrorLabel.Text = "Ошибка отправки кода";
                            }
                            return;
                        }
                    }

                    //если сумма в пределах от процентов до общего займа - переход к оплате
                    if ((_ticket.NeedPay) && (paySum >= _ticket.ProfitAm) && (paySum <= _ticket.TotalLoan))
                    {
                        _payControl.Hide(false, null);
                        var payPage = new PayPage();

                        if (await payPage.SetTicket(_ticket, ClientService.Data.Client, paySum, paySumCode, PAYMENT_TYPE_CARD))
                        {
                            _selectedPaymentType = SelectedPayment.None;
                            await Navigation.PushModalAsync(payPage);
                        }
                        else
                        {
                            _payControl.Show();
                        }
                        return;
                    }

                    _payControl.Hide(false, null);
                }
                finally
                {
                    _setPayVisibly(true);
                    _ticket.IsPaying = false;
                }
            }
            catch (Exception ex)
            {
                await CommonFunctions.SendErrorMessageAsync(Navigation, ex);
            }
        }

        /// <summary>
        /// Обновление информации о текущем билете из кэша
        /// </summary>
        private async System.Threading.Tasks.Task _updateCurrentTicketAsync()
        {
            var ticket = await ClientService.GetTicket(_ticket.SecNumb);
                
            if (ticket != null)
                _ticket = new TicketView(ticket);
                
            _payControl.BindingContext = _ticket;

            if (ticket == null)
            {
                await _refresh();
                _refreshCurrentTicket();
            }
        }

        /// <summary>
        /// Обновление информации
        /// </summary>
        private async System.Threading.Tasks.Task _refresh()
        {
            if (!await ClientService.GetTickets())
            {
                CommonFunctions.SendServerErrorMessage();
            }
        }

        /// <summary>
        /// Обновление информации o закладышах
        /// </summary>
        /// <param name="tc">Билет.</param>
        private async System.Threading.Tasks.Task _refreshTicketAgreements(TicketView tc)
        {
            if (tc != null)
            {
                tc.Agreements = await ClientService.GetAgreements(tc.SecNumb);
            }
        }

        /// <summary>
        /// Обновление текущего активного билета
        /// </summary>
        private void _refreshCurrentTicket()
        {
            //получение билета с новым сроком
            TicketView selectedTicket = ClientService.Data.TicketSet.ActiveTickets.Where(t => t.SecNumb == _ticket.SecNumb).FirstOrDefault();

            if (selectedTicket != null)
            {
                _ticket = selectedTicket;
                _payControl.BindingContext = _ticket;
            }
        }

        /// <summary>
        /// Нажата кнопка %
        /// </summary>
        /// <param name="sender">Объект-инициатор.</param>
        /// <param name="e">Данные события.</param>
        private void _percentButton_Clicked(object sender, EventArgs e)
        {
            _sumEntry.Text = _ticket.ProfitAm.ToString("N2");
            _cancelPayData();
        }

        /// <summary>
        /// Нажата кнопка "Не приходит СМС"
        /// </summary>
        /// <param name="sender">Объект-инициатор.</param>
        /// <param name="e">Данные события.</param>
        private async void _smsNotReceivedButton_Clicked(object sender, EventArgs e)
        {
            try
            {
                string secNumb = _ticket?.SecNumb;

                var response = await ClientService.SendMessage(
                    ClientService.Data.Client.Fio,
                    ClientService.Data.Client.Phone,
                    ClientService.Data.Client.Email,
                    "Не приходят смс для оплаты, билет " + secNumb,
                    "Поддержка");

                if (response)
                {
                    CommonFunctions.SendSmsSendMessage();
                }
            }
            catch (Exception ex)
            {
                await CommonFunctions.SendErrorMessageAsync(Navigation, ex);
            }
        }

        /// <summary>
        /// Нажата кнопка оплатить весь долг
        /// </summary>
        /// <param name="sender">Объект-инициатор.</param>
        /// <param name="e">Данные события.</param>
        private void _allSumButton_Clicked(object sender, EventArgs e)
        {
            _sumEntry.Text = _ticket.TotalLoan.ToString("N2");
            _cancelPayData();
        }

        /// <summary>
        /// Нажата кнопка "Очистить"
        /// </summary>
        /// <param name="sender">Объект-инициатор.</param>
        /// <param name="e">Данные события.</param>
        private void _clearSumButton_Clicked(object sender, EventArgs e)
        {
            //Если начинаем вводить сумму заново и нет телефона, выводим сообщение о необходимости добавить информацию о телефоне в профиле
            if (string.IsNullOrEmpty(ClientService.Data.Client.Phone))
            {
                _ioLabel.Text = $"Уважаемый(ая) {ClientService.Data.Client.Name} {ClientService.Data.Client.MiddleName}!";
                _phoneNotFoundInfo.IsVisible = true;
                _clearSumButton.IsVisible = false;
                return;
            }

            //очистка полей суммы и проверочного кода
            _sumEntry.Text = "";
            _sumEntry.Focus();
            _cancelPayData();
        }

        private CheckPaySumResultTypeEnum _check(string text, out decimal valueInDecimal, bool canBePaidFull)
        {
            var res = CheckPaySumResultTypeEnum.Ok;
            valueInDecimal = 0;

            if (!string.IsNullOrWhiteSpace(text) && decimal.TryParse(text, out var value))
            {
                valueInDecimal = value;
            }

            if (valueInDecimal < _ticket.ProfitAm)
            {
                res = CheckPaySumResultTypeEnum.LessThenPersent;
            }

            if (valueInDecimal > _ticket.TotalLoan)
            {
                res = CheckPaySumResultTypeEnum.MoreThanTotal;
            }
            
            if (valueInDecimal < 1)
            {
                res = CheckPaySumResultTypeEnum.LessMinSum;
            }

            if (!canBePaidFull && valueInDecimal != _ticket.ProfitAm)
            {
                res = CheckPaySumResultTypeEnum.PaydFuellError;
            }

            if (valueInDecimal != _ticket.TotalLoan && valueInDecimal > _ticket.MaxSummPrPay)
            {
                res = CheckPaySumResultTypeEnum.MoreThenMaxSummPrPay;
            }

            if(valueInDecimal > _ticket.ProfitAm)
            {
                // если оплата не только процентов
                if (valueInDecimal == _ticket.TotalLoan && !_ticket.CanPayFull)
                {
                    res = CheckPaySumResultTypeEnum.CantPayFullError;
                }
                // если оплата не только процентов, но и не на полную сумму
                else if (valueInDecimal < _ticket.TotalLoan && (!_ticket.CanPayPart || string.IsNullOrEmpty(ClientService.Data.Client.Phone)))
                {
                    res = CheckPaySumResultTypeEnum.CantPayPartError;
                }
            }

            return res;
        }

        // ошибки, возвращаемые функций _check
        private enum CheckPaySumResultTypeEnum
        {
            /// <summary>
            /// Неверный формат ввода
            /// </summary>
            Wrong = -1,
            /// <summary>
            /// Всё успешно!
            /// </summary>
            Ok = 0,
            /// <summary>
            /// Сумма больше займа
            /// </summary>
            MoreThanTotal = 1,
            /// <summary>
            /// Сумма меньше процентов
            /// </summary>
            LessThenPersent = 2,
            /// <summary>
            /// Сумма меньше минимальной
            /// </summary>
            LessMinSum = 3,
            /// <summary>
            /// Не равно процентам
            /// </summary>
            PaydFuellError = 4,
            /// <summary>
            /// Не может внести полную оплату
            /// </summary>
            CantPayFullError = 5,
            /// <summary>
            /// Не может внести частичную оплату
            /// </summary>
            CantPayPartError = 6,
            /// <summary>
            /// Ошибка в превышении максимальной суммы в одном платежы
            /// </summary>
            MoreThenMaxSummPrPay = 7,
        }

        /// <summary>
        ///Проверяет вводимую сумму
        /// </summary>
        /// <param name="sender">Объект-инициатор.</param>
        /// <param name="e">Данные события.</param>
        private void _sumEntry_Unfocused(object sender, FocusEventArgs e)
        {
            var txt = (sender as Entry).Text;
            if (!string.IsNullOrWhiteSpace(txt) && decimal.TryParse(txt, out var value))
            {
                var valueStr = value.ToString("N2");

                if (txt != valueStr)
                {
                    (sender as Entry).Text = valueStr;
                }
            }
            else
            {
                (sender as Entry).Text = "";
            }
        }

        /// <summary>
        /// Событию изменения текска в поле суммы ввода
        /// </summary>
        /// <param name="sender">".</param>
        /// <param name="e">".</param>
        private void _sumEntry_TextChanged(object sender, TextChangedEventArgs e)
        {
            _setPayButtonVisibly(true);
        }

        /// <summary>
        /// Событию изменения текска в поле кода подтверждения
        /// </summary>
        /// <param name="sender">".</param>
        /// <param name="e">".</param>
        private void _codeEntry_TextChanged(object sender, TextChangedEventArgs e)
        {
            //Кнопка оплаты через банк
            _payButton.IsEnabled = (_codeEntry.Text?.Length == 5 && _payConfirm.IsChecked);
            _payButton.Opacity = _payButton.IsEnabled ? 1 : 0.4;

            //Кнопка оплаты СБП
            _paySbpButton.IsEnabled = (_codeEntry.Text?.Length == 5);
            _paySbpButton.Opacity = _paySbpButton.IsEnabled ? 1 : 0.4;
        }

        /// <summary>
        /// Enter нажат в поле проверочного кода
        /// </summary>
        /// <param name="sender">Объект-инициатор.</param>
        /// <param name="e">Данные события.</param>
        private void _codeEntry_Completed(object sender, EventArgs e)
        {
            switch (_selectedPaymentType)
            {

                case SelectedPayment.Card:
                    if (_payButton.IsEnabled)
                    {
                        _payButton_Clicked(_payButton, e);
                    }
                    break;
                case SelectedPayment.Sbp:
                    if (_paySbpButton.IsEnabled)
                    {
                        _paySbpButton_Clicked(_paySbpButton, e);
                    }
                    break;
            }
        }

        /// <summary>
        /// Остановка таймера при отправке проверочного кода
        /// </summary>
        private void StopTimer()
        {
            _stopTimer = true;
            _timerStartDateTime = null;
            _sendCodeButton.IsVisible = this.NeedConfirmPay;
            _sendCodeTimer.IsVisible = false;
            _sendCodeTimer.Text = "";
        }

        /// <summary>
        /// Старт таймера при отправке проверочного кода
        /// </summary>
        private void StartTimer()
        {
            _stopTimer = false;
            _timerStartDateTime = DateTime.Now;
            _sendCodeButton.IsVisible = false;
            _sendCodeTimer.IsVisible = true;
            _codeTimeSendRefreshTimer();
        }

        /// <summary>
        /// Получение времени, прошедшего с начала ожидания проверочного кода
        /// </summary>
        private int _getElapsedSeconds()
        {
            if (_timerStartDateTime != null)
            {
                return Math.Max((int)(DateTime.Now - _timerStartDateTime.Value).TotalSeconds, 0);
            }
            return 0;
        }

        /// <summary>
        /// Вывод таймера до окончания активности проверочного кода
        /// </summary>
        private async void _codeTimeSendRefreshTimer()
        {
            try
            {
                while (!_stopTimer)
                {
                    int secondsFromCodeSent = ClientService.Data?.ClientPayCodeInfo?.SecondsFromCodeSent ?? 0;
                    var codeLifeTime = (int)CommonConfig.PartnerAuthorizationCodeLifeTime.TotalSeconds;
                    var remains = codeLifeTime - (_getElapsedSeconds() + secondsFromCodeSent);
                    var code_end_time = new DateTime(2000, 1, 1, 0, 0, 0).AddSeconds(remains > 0 ? remains : 0);
                    _sendCodeTimer.Text = $"отправить ещё раз через: {code_end_time.Minute.ToString("00")}:{code_end_time.Second.ToString("00")}";

                    if (remains <= 0)
                    {
                        StopTimer();
                    }
                    await System.Threading.Tasks.Task.Delay(1000);
                }
            }
            catch (Exception ex)
            {
                await CommonFunctions.SendErrorMessageAsync(Navigation, ex);
            }
        }

        /// <summary>
        /// Нажата кнопка ПОКАЗАТЬ ОПЛАТУ || ОБНОВИТЬ СТАТУС
        /// </summary>
        /// <param name="sender">Объект-инициатор.</param>
        /// <param name="e">Данные события.</param>
        private void ZClickControl_PayShow(object sender, object e)
        {
            if(_ticket != null)
            {
                _cancelPayData();
            }
            _showPay((sender as ZClickControl)?.CommandParam as TicketView);
        }

        /// <summary>
        /// Нажата кнопка ПОКАЗАТЬ ЗАКЛАДЫШИ
        /// </summary>
        /// <param name="sender">Объект-инициатор.</param>
        /// <param name="e">Данные события.</param>
        private void ZClickControl_ShowInfo(object sender, object e)
        {
            _showInfo((sender as ZClickControl)?.CommandParam as TicketView);
        }

        /// <summary>
        /// В закладыше нажа кнопка скачать PDF
        /// </summary>
        /// <param name="sender">Объект-инициатор.</param>
        /// <param name="e">Данные события.</param>
        private async void ZClickControl_DownloadPdf(object sender, object e)
        {
            try
            {
                if (e != null)
                {
                    //получение активного закладыша
                    AgreementView agreement = (sender as ZClickControl)?.CommandParam as AgreementView;
                    //получение массива байт
                    byte[] sourceBytes = await ClientService.GetAgreementPdf(agreement.NumbS, agreement.PayNum, agreement.SecNum);
                    //загрузка файла
                    await _downloader.DownloadFileAsync(sourceBytes, agreement.NumbS + ".pdf");
                }
            }
            catch (Exception ex)
            {
                await CommonFunctions.SendErrorMessageAsync(Navigation, ex);
            }
        }

        /// <summary>
        /// Нажата кнопка скачать договор
        /// </summary>
        /// <param name="sender">Объект-инициатор.</param>
        /// <param name="e">Данные события.</param>
        private async void ZClickControl_DownloadDocumentPdf(object sender, object e)
        {
            try
            {
                if(_ticket != null)
                {
                    //Получение пакета с документами
                    byte[] sourceBytes = await ClientService.GetLoanPdf(_ticket.SecNumb);
                    
                    await _downloader.DownloadFileAsync(sourceBytes, _ticket.SecNumb + ".pdf");
                }
            }
            catch (Exception ex)
            {
                await CommonFunctions.SendErrorMessageAsync(Navigation, ex);
            }
         }

        /// <summary>
        /// Нажата кнопка открытия изображения документов оценки
        /// </summary>
        /// <param name="sender">Объект-инициатор.</param>
        /// <param name="e">Данные события.</param>
        private async void ZClickControl_ZbInfo(object sender, object e)
        {
            try
            {
                if (e != null)
                {
                    //получение информации о товаре
                    var ticketInfoView = (sender as ZClickControl)?.CommandParam as TicketInfoView;
                    if (_ticket?.Infos != null)
                    {
                        //установка видимости документов
                        foreach (var ti in _ticket.Infos)
                        {
                            ti.IsShowing = ti.Ranl == ticketInfoView.Ranl && ti.IsPhotoExists;
                        }
                        _ticket.IsInfoShowing = _ticket.Infos.Any(c => c.IsShowing);
                        _imageLayout.HeightRequest = _scrollInfoView.Height;
                    }
                }
            }
            catch (Exception ex)
            {
                await CommonFunctions.SendErrorMessageAsync(Navigation, ex);
            }
        }

        /// <summary>
        /// Закрыть изображения документов оценки
        /// </summary>
        /// <param name="sender">Объект-инициатор.</param>
        /// <param name="e">Данные события.</param>
        private void _closeTicketPhoto(object sender, object e)
        {
            if (_ticket?.Infos != null)
            {
                //установка видимости документов
                foreach (var ti in _ticket.Infos)
                {
                    ti.IsShowing = false;
                }
                _ticket.IsInfoShowing = false;
            }
        }

        /// <summary>
        /// Событие вращения изображения документов оценки налево
        /// </summary>
        /// <param name="sender">Объект-инициатор.</param>
        /// <param name="e">Данные события.</param>
        private void _rotateTicketPhotoLeft(object sender, object e)
        {
            if (_ticket?.Infos != null)
            {
                // сдвиг изображения на 90'
                _ticket.ImgRotation -= 90;
                if (_ticket.ImgRotation == -360)
                {
                    _ticket.ImgRotation = 0;
                }

                _imgTicketPhoto.BackgroundColor = Color.FromHex("#191C1D");
                _imgTicketPhoto.VerticalOptions = LayoutOptions.FillAndExpand;
                _imgTicketPhoto.HorizontalOptions = LayoutOptions.FillAndExpand;
                _imgTicketPhoto.Aspect = Aspect.AspectFit;
            }
        }

        /// <summary>
        /// Событие вращения изображения документов оценки направо
        /// </summary>
        /// <param name="sender">Объект-инициатор.</param>
        /// <param name="e">Данные события.</param>
        private void _rotateTicketPhotoRight(object sender, object e)
        {
            if (_ticket?.Infos != null)
            {
                //сдвиг изображения на 90'
                _ticket.ImgRotation += 90;
                if (_ticket.ImgRotation == 360)
                {
                    _ticket.ImgRotation = 0;
                }

                _imgTicketPhoto.BackgroundColor = Color.FromHex("#191C1D");
                _imgTicketPhoto.VerticalOptions = LayoutOptions.FillAndExpand;
                _imgTicketPhoto.HorizontalOptions = LayoutOptions.FillAndExpand;
                _imgTicketPhoto.Aspect = Aspect.AspectFit;
            }
        }

        /// <summary>
        /// Открыть условия сервиса банка
        /// </summary>
        /// <param name="sender">Объект-инициатор.</param>
        /// <param name="e">Данные события.</param>
        private async void _openBankConditions(object sender, object e)
        {
            try
            {
                if (_bankConditions != null && !string.IsNullOrEmpty(_bankConditions.Url))
                {
                    await Browser.OpenAsync(_bankConditions.Url);
                }
            }
            catch (Exception ex)
            {
                await CommonFunctions.SendErrorMessageAsync(Navigation, ex);
            }
        }

        /// <summary>
        /// Переключение чекбокса с кодом подтверждения
        /// </summary>
        /// <param name="sender">Объект-инициатор.</param>
        /// <param name="e">Данные события.</param>
        private void _payConfirmClick(object sender, object e)
        {
            _setPayButtonVisibly(true);
        }
    }
}
