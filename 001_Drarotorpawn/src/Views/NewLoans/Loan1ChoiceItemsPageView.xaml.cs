/*
 * Binds the given view model, reverts loan-sum input that isn't plain digits, and sends
 * back-button presses to the view model's back command.
 */
using System;
using System.Globalization;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using drarotor.pawn.ViewModels.NewLoans;
using Drarotor.Pawn.Common;

namespace drarotor.pawn.Views.NewLoans
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class Loan1ChoiceItemsPageView : ContentPage
    {
        public Loan1ChoiceItemsPageView(Loan1ChoiceItemsPageViewModel viewModel)
        {
            InitializeComponent();

            BindingContext = viewModel;
        }

        private void RequiredLoanSumEntry_TextChanged(object sender, TextChangedEventArgs e)
        {
            if (string.IsNullOrEmpty(e.NewTextValue))
                return;

            // NumberStyles.None allows digits only, so "12.5" or "-3" restores the old text; empty
            // text returns earlier so the field can be cleared.
            if (!Double.TryParse(e.NewTextValue, NumberStyles.None, FormatUtils.FormatInfo, out double v))
                ((Entry)sender).Text = e.OldTextValue;
        }
        
        protected override bool OnBackButtonPressed()
        {
            if (BindingContext is ViewModelBase viewModel)
            {
                viewModel.BackCommand.Execute(null);
                // Returning true marks the press as handled, so the platform does not pop the page
                // itself.
                return true;
            }

            return base.OnBackButtonPressed();
        }
    }
}
