/*
 * Shows loan cards through a bindable layout and enables the next button only while the typed
 * confirm code passes the view model's check. On construction it also asks the client service
 * about partner-unsigned loans and returns to the main page when there are none.
 */
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using drarotor.pawn.ViewModels.Loans;

namespace drarotor.pawn
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class LoanViewPage : ContentPage
    {
        public LoanViewPage()
        {
            InitializeComponent();
            // The template can only be set after InitializeComponent has created _cardsLayout.
            BindableLayout.SetItemTemplate(_cardsLayout, new DataTemplate(LoadCardTemplate));

            // The method is async void, so the constructor returns before the check finishes.
            ValidatePartnerNotSignedLoans();
        }

        public LoanViewPage(LoanViewPageViewModel viewModel)
        {
            BindingContext = viewModel;

            InitializeComponent();
            BindableLayout.SetItemTemplate(_cardsLayout, new DataTemplate(LoadCardTemplate));

            ValidatePartnerNotSignedLoans();
        }

        public void _entry_TextChanged(object sender, TextChangedEventArgs e)
        {
            ((LoanViewPageViewModel)BindingContext).ConfirmCode = e.NewTextValue;
            // The code is stored first, so IsCodeValid judges the text just typed.
            _nextButton.IsEnabled = ((LoanViewPageViewModel)BindingContext).IsCodeValid();
        }

        private async void ValidatePartnerNotSignedLoans()
        {
            try
            {
                var partnerNotSignedLoans = await Services.ClientService.CheckPartnerNotSignedLoans();

                // A false result leaves this page for the main page, and a true one keeps the user
                // here.
                if (!partnerNotSignedLoans)
                {
                    await Classes.ModalHelper.NavigateToMainPage(Navigation, true);
                }
            }
            catch (Exception e)
            {
                // A failure in either the service call or the navigation ends up here.
                await Classes.CommonFunctions.SendErrorMessageAsync(Navigation, e, null, null);
            }
        }
    }
}
