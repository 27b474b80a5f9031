/*
 * Shows a compiled-XAML page whose bindings resolve against an optional view model passed to its
 * second constructor.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using drarotor.pawn.ViewModels;

namespace drarotor.pawn.Views.Loans
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class LoanFinalPage : ContentPage
    {
        public LoanFinalPage()
        {
            InitializeComponent();
        }

        public LoanFinalPage(ViewModelBase viewModel)
        {
            InitializeComponent();

            // Without this assignment, the page's XAML bindings have no data source.
            BindingContext = viewModel;
        }
    }
}
