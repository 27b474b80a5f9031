/*
 * Builds the loan page from its compiled XAML and gives it a new LoanTicketsModel as the source
 * for its data bindings.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using drarotor.pawn.ViewModels.Loans;
using Rg.Plugins.Popup.Services;
using Rg.Plugins.Popup.Pages;
using drarotor.pawn.ViewModels;

namespace drarotor.pawn
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class LoanPage : ContentPage
    {
        public LoanPage()
        {
            InitializeComponent();

            // Each page instance creates its own model here.
            BindingContext = new LoanTicketsModel();
        }
    }
}
