/*
 * Xamarin.Forms content page whose constructor only builds its layout from the page's compiled
 * XAML.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Drarotor.Pawn.Common.Helpers;
using drarotor.pawn.ViewModels.NewLoans;

namespace drarotor.pawn.Views.NewLoans
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class Loan1ChoiceItemsPageView : ContentPage
    {
        public Loan1ChoiceItemsPageView ()
        {
            // Creates the XAML-declared controls; named elements are unset until this call runs.
            InitializeComponent ();
        }
    }
}
