/*
 * Loan page code-behind shown inside Shell navigation: construction loads the XAML and registers
 * the instance as LoansPage, each appearance passes the current Shell query on, and the sum entry
 * keeps its cursor at the end.
 */
using System;
using System.Diagnostics;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace drarotor.pawn
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    [DebuggerDisplay("{GetType().FullName} [{GetHashCode()}]")]
    public partial class LoanPageTemp : ContentPage
    {
        public LoanPageTemp()
        {
            InitializeComponent();
            LoansPage = this;
        }

        private void ContentPage_Appearing(object sender, EventArgs e)
        {
            // This runs on every appearance, so the query of the most recent navigation to the
            // page is the one passed on.
            AppQueryAttribute.SetDecoderQueryValues(Shell.Current.CurrentState.Location.Query);
        }

        private void RequiredLoanSumEntry_TextChanged(object sender, TextChangedEventArgs e)
        {
            ((Entry)sender).CursorPosition = e.NewTextValue.Length;
        }
    }
}
