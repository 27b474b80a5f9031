/*
 * Shows a survey by binding this view to a view model built from the survey and action code; when
 * that view model raises Hide, the view detaches from it and runs the caller's optional callback.
 */
using System;
using drarotor.pawn.Dto.Surveys;
using drarotor.pawn.ViewModels;
using Xamarin.Forms.Xaml;

namespace drarotor.pawn.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class SurveyView : Xamarin.Forms.ContentView
    {
        private readonly Action _hideAction;

        public SurveyView(Survey survey, Action hideAction = null, string actionCode = null)
        {
            _hideAction = hideAction;

            var viewModel = new SurveyViewModel(survey, actionCode);
            viewModel.Hide += Hide;
            BindingContext = viewModel;

            InitializeComponent();
        }

        public void Hide()
        {
            // If the binding context is no longer a SurveyViewModel, unsubscribing is skipped but
            // the callback still runs.
            var viewModel = BindingContext as SurveyViewModel;
            if (viewModel != null)
            {
                // Unsubscribing here means a later Hide event from the same view model does not
                // call back into this view.
                viewModel.Hide -= Hide;
            }

            _hideAction?.Invoke();
        }
    }
}
