/*
 * Page built from compiled XAML that passes its navigation to the given card selector view model
 * and then binds to it.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using drarotor.pawn.ViewModels.Loans;
namespace drarotor.pawn.Views.Loans
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class CardSelectorView : ContentPage
    {
        public CardSelectorView(CardSelectorViewModel vm)
        {
            InitializeComponent();
            // The view model receives this page's navigation stack before it becomes the binding
            // context.
            vm.Navigation = this.Navigation;
            this.BindingContext = vm;
        }
    }
}
