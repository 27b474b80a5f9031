/*
 * Loads this page's XAML markup at runtime and then binds the named elements to fields. This lets
 * the rest of the partial class reach the loan list and its refresh view, the sum and confirmation
 * grids, the error frames with their spans, the shadow, two bottom controls and the code entry
 * with its button.
 */
namespace drarotor.pawn
{
	
	public partial class LoanPage : global::Xamarin.Forms.ContentPage
	{
		
		private void __InitComponentRuntime()
		{
			// This load must run first: it builds the visual tree and registers the x:Name values
			// in the page's name scope, which every lookup below searches.
			global::Xamarin.Forms.Xaml.Extensions.LoadFromXaml(this, typeof(global::drarotor.pawn.LoanPage));
			// Each type argument must match the element type in the markup, so changing a
			// control's type in XAML means changing it here too.
			_slLoans = global::Xamarin.Forms.NameScopeExtensions.FindByName<global::Xamarin.Forms.StackLayout>(this, "_slLoans");
			_refreshLoanTicketView = global::Xamarin.Forms.NameScopeExtensions.FindByName<global::Xamarin.Forms.RefreshView>(this, "_refreshLoanTicketView");
			_selectSumGrid = global::Xamarin.Forms.NameScopeExtensions.FindByName<global::Xamarin.Forms.Grid>(this, "_selectSumGrid");
			// Although its name ends in Label, this element is resolved as a Frame, paired with
			// the Span fetched next.
			_selectPzErrorLabel = global::Xamarin.Forms.NameScopeExtensions.FindByName<global::Xamarin.Forms.Frame>(this, "_selectPzErrorLabel");
			_selectPzErrorSpan = global::Xamarin.Forms.NameScopeExtensions.FindByName<global::Xamarin.Forms.Span>(this, "_selectPzErrorSpan");
			_confirmGrid = global::Xamarin.Forms.NameScopeExtensions.FindByName<global::Xamarin.Forms.Grid>(this, "_confirmGrid");
			_confirmErrorLabel = global::Xamarin.Forms.NameScopeExtensions.FindByName<global::Xamarin.Forms.Frame>(this, "_confirmErrorLabel");
			_confirmErrorSpan = global::Xamarin.Forms.NameScopeExtensions.FindByName<global::Xamarin.Forms.Span>(this, "_confirmErrorSpan");
			_shadow = global::Xamarin.Forms.NameScopeExtensions.FindByName<global::Xamarin.Forms.BoxView>(this, "_shadow");
			// ZBottomControl is a type from this namespace rather than Xamarin.Forms, so it is
			// looked up under that type.
			_loanDeletingBottomControl = global::Xamarin.Forms.NameScopeExtensions.FindByName<global::drarotor.pawn.ZBottomControl>(this, "_loanDeletingBottomControl");
			_deleteErrorLabel = global::Xamarin.Forms.NameScopeExtensions.FindByName<global::Xamarin.Forms.Frame>(this, "_deleteErrorLabel");
			_deleteErrorSpan = global::Xamarin.Forms.NameScopeExtensions.FindByName<global::Xamarin.Forms.Span>(this, "_deleteErrorSpan");
			_loanConfirmBottomControl = global::Xamarin.Forms.NameScopeExtensions.FindByName<global::drarotor.pawn.ZBottomControl>(this, "_loanConfirmBottomControl");
			_confirmSmsErrorLabel = global::Xamarin.Forms.NameScopeExtensions.FindByName<global::Xamarin.Forms.Frame>(this, "_confirmSmsErrorLabel");
			_confirmSmsErrorSpan = global::Xamarin.Forms.NameScopeExtensions.FindByName<global::Xamarin.Forms.Span>(this, "_confirmSmsErrorSpan");
			_validateCodeEntry = global::Xamarin.Forms.NameScopeExtensions.FindByName<global::drarotor.pawn.ZEntry>(this, "_validateCodeEntry");
			_validateCodeButton = global::Xamarin.Forms.NameScopeExtensions.FindByName<global::drarotor.pawn.ZTextButtonControl>(this, "_validateCodeButton");
		}
	}
}
