/*
 * Forwards each size the page is given to its bound view model, so layout reactions live in the
 * view model.
 */
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using drarotor.pawn.Dto.Common.Responses;
using drarotor.pawn.ViewModels.NewLoans;

namespace drarotor.pawn.Views.NewLoans
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class Loan1ChoiceItemsPageView : ContentPage
    {
        public Loan1ChoiceItemsPageView()
        {
            InitializeComponent();
        }

        protected override void OnSizeAllocated(double width, double height)
        {
            // The base call runs first, so Xamarin.Forms lays out the content before the view
            // model reacts.
            base.OnSizeAllocated(width, height);

            // If the binding context is null or another type, the size is not passed on.
            if (BindingContext is Loan1ChoiceItemsPageViewModel vm)
            {
                vm.ExecuteOnSizeAllocated(width, height);
            }
        }
    }
}
