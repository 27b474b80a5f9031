/*
 * Code-behind for a page that builds its compiled XAML, then binds it to the view model passed in.
 */
using Xamarin.Forms.Xaml;
using drarotor.pawn.ViewModels.NewLoans;

namespace drarotor.pawn.Views.NewLoans;

[XamlCompilation(XamlCompilationOptions.Compile)]
[XamlFilePath("Views\\NewLoans\\Loan3ConfirmPageView.xaml")]
public partial class Loan3ConfirmPageView : Xamarin.Forms.ContentPage
{
    public Loan3ConfirmPageView(Loan3ConfirmPageViewModel viewModel)
    {
        InitializeComponent();
        // Set after InitializeComponent, so the XAML's bindings resolve against this view model.
        BindingContext = viewModel;
    }

}
