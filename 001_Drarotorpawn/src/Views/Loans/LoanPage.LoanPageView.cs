/*
 * Loads the XAML page, binds a new LoanPageView as its context, and passes clicked cancel reasons
 * to that view.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using drarotor.pawn.ViewModels.Loans;
using drarotor.pawn.ViewModels;

namespace drarotor.pawn
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class LoanPage : ContentPage
	{
		LoanPageView myView;
		public LoanPage()
		{
			InitializeComponent();

			myView = new LoanPageView();
			this.BindingContext = myView;
		}
		void _cancelReason_Clicked(object sender, object e)
		{
			// If e is not a CancelReasonView, the as cast passes null instead of throwing.
			myView.SelectCancelReasonCommand(e as CancelReasonView);
		}
	}
}
