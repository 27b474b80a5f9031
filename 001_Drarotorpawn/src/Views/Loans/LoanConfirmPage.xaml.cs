/*
 * Binds the loan confirmation page to the given view model and, on creation, asks the client
 * service about a partner's unsigned loans, returning to the main page if any exist.
 */
using System;
using System.Diagnostics;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;

using drarotor.pawn.ViewModels.Loans;
using drarotor.pawn.Classes;
using drarotor.pawn.Services;

namespace drarotor.pawn
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    [DebuggerDisplay("{GetType().FullName} [{GetHashCode()}]")]
    public partial class LoanConfirmPage : ContentPage
    {
        public LoanConfirmPage (LoanConfirmPageViewModel viewModel)
        {
            InitializeComponent ();

            // The check is not awaited, so the binding context is set before its result arrives.
            ValidatePartnerNotSignedLoans();

            BindingContext = viewModel;
        }

        private async void ValidatePartnerNotSignedLoans()
        {
            try
            {
                var hasPartnerNotSignedLoans = await ClientService.CheckPartnerNotSignedLoans();
                if (hasPartnerNotSignedLoans)
                {
                    await ModalHelper.NavigateToMainPage(Navigation, true);
                }
            }
            catch (Exception ex)
            {
                // Errors are reported here because an async void method cannot pass them to a
                // caller.
                await CommonFunctions.SendErrorMessageAsync(Navigation, ex);
            }
        }
    }
}
