/*
 * Loan page code-behind: the constructor registers the item template, loads the XAML, starts an
 * unawaited check for partner loans that are not signed, and then binds a LoanPageViewModel; the
 * sum entry accepts only digits.
 */
using System;

using Xamarin.Forms;

using drarotor.pawn.Classes;
using drarotor.pawn.Services;
using drarotor.pawn.ViewModels.Loans;

namespace drarotor.pawn
{
    public partial class LoanPageTemp : ContentPage
    {
        public LoanPageTemp()
        {
            // This is added before InitializeComponent so that XAML references to this key resolve
            // while the markup loads.
            Resources.Add("newLoanPageLoanItemsTemplate", CreateLoanItemTemplate());
            InitializeComponent();

            // Because this is async void and not awaited, the view model can be bound while the
            // check is still running.
            ValidatePartnerNotSignedLoans();

            this.BindingContext = new LoanPageViewModel(Navigation);
        }

        #region Events

        private void ContentPage_Appearing(object sender, EventArgs e)
        {
            MessagingCenter.Send(this, Config.LoanShowMessage, "LoanShowMessage");
        }

        private async void ValidatePartnerNotSignedLoans()
        {
            try
            {
                bool messageShow = await ClientService.CheckPartnerNotSignedLoans();

                if (messageShow)
                    await ModalHelper.NavigateToMainPage(Navigation, true);
            }
            catch (Exception ex)
            {
                await CommonFunctions.SendErrorMessageAsync(Navigation, ex);
            }
        }

        private void RequiredLoanSumEntry_TextChanged(object sender, TextChangedEventArgs e)
        {
            if (string.IsNullOrEmpty(e.NewTextValue))
                return;

            // NumberStyles.None accepts digits only, with no sign, separator or spaces, so typing
            // "12a" or "1.5" restores "12"; empty text returns early so the field can be cleared.
            bool isValid = double.TryParse(e.NewTextValue, System.Globalization.NumberStyles.None, FormatUtils.FormatInfo, out double tempInput);

            if (isValid == false)
                ((Entry)sender).Text = e.OldTextValue;
        }

        #endregion
    }
}
