/*
 * Binds the loan page's ticket labels and item list to loan ticket properties by name, so each
 * control reads its value from its binding context.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using drarotor.pawn.Request.Loans;
using drarotor.pawn.ViewModels.Loans;

namespace drarotor.pawn
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class LoanPage : ContentPage
    {
        /// <summary>
        /// nameof ties each binding path to a LoanTicketView property name, so renaming a property
        /// there also renames the path here.
        /// </summary>
        private void ApplyTicketBindings()
        {
            secNumbLabel.SetBinding(Label.TextProperty, nameof(LoanTicketView.SecNumb));
            loanreqLabel.SetBinding(Label.TextProperty, nameof(LoanTicketView.LoanreqView));
            loanreqCentLabel.SetBinding(Label.TextProperty, nameof(LoanTicketView.LoanreqViewCent));
            storeDateLabel.SetBinding(Label.TextProperty, nameof(LoanTicketView.ZbStoredate));
            endDateLabel.SetBinding(Label.TextProperty, nameof(LoanTicketView.ZbStEndDate));
            storeLabel.SetBinding(Label.TextProperty, nameof(LoanTicketView.Store));
            // The list's items source is bound to the Items collection itself.
            itemsView.SetBinding(ItemsView.ItemsSourceProperty, nameof(LoanTicketView.Items));
        }
    }

}
