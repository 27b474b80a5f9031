/*
 * Builds the loan page from condition scores, handing them with the page name and credit value to
 * a new view model, and keeping the page name and score list in fields.
 */
using System.Collections.Generic;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using drarotor.pawn.Dto.Models.Loans;
using drarotor.pawn.Rest;
using drarotor.pawn.Services;
using drarotor.pawn.ViewModels;

namespace drarotor.pawn
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class LoanPage : ContentPage
	{
		List<ConditionScore> conditionScores;
		int _CurrentStep = 1;
		Color activeColor = Color.Black;
		Color inactiveColor = Color.FromHex("#eeeeee");
		double width = 0;
		double height = 0;
		string _page;
		public LoanPage(string page, string creditValueRec, List<ConditionScore> conditionScores)
		{
			// InitializeComponent has to run first so that the XAML-named Step4 element is set
			// before it is passed to the view model.
			InitializeComponent();
			BindingContext = new LoanPageViewModel(Navigation, Step4, null,null, page, creditValueRec, conditionScores);
			_page = page;
			this.conditionScores = conditionScores;

		}





	}
}
