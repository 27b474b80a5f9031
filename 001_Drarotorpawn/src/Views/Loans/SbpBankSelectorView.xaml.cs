/*
 * Xamarin.Forms page that loads its compiled XAML, passes its navigation stack to the given view
 * model, and binds to it.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using drarotor.pawn.ViewModels.Loans;

namespace drarotor.pawn.Views.Loans
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class SbpBankSelectorView : ContentPage
    {
        public SbpBankSelectorView(SbpBankSelectorViewModel vm)
        {
            InitializeComponent();

            // Lets the view model push or pop pages on this page's navigation stack.
            vm.Navigation = this.Navigation;
            BindingContext = vm;
        }
    }
}
