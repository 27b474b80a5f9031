/*
 * Wraps a survey for display, builds a question view model for each question, and tracks whether
 * all of them are valid. SaveCommand re-checks validity, sends the answers and then raises Hide.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Input;
using drarotor.pawn.Dto.Surveys;
using drarotor.pawn.Services;
using Xamarin.CommunityToolkit.ObjectModel;

namespace drarotor.pawn.ViewModels
{
    public class SurveyViewModel : PropertyChangedImpl
    {
        readonly Survey _survey;
        readonly string _actionCode;
        ICommand _saveCommand;
        
        /// <summary>
        /// Starts with an empty handler, so raising it never hits null.
        /// </summary>
        public event Action Hide = () => {};
        
        public string Title => _survey.Title;
        public string StartDesc => _survey.StartDesc;
        public string EndDesc => _survey.EndDesc;
        
        public IList<QuestionVM> Questions {get;}
        
        public bool IsValid { get; private set;}

        public ICommand SaveCommand => _saveCommand ??= new AsyncCommand(async () =>
            {
                try
                {
                    RefreshState();
                    // When any question is invalid it returns without sending or hiding, and the
                    // survey stays open.
                    if (!IsValid) return;
    
                    // Sends every required question plus any optional one that has an answer; a
                    // required question with no answer is sent as an empty string.
                    await ClientService.SaveSurveyPartnerReply(new SurveyReply {
                        SurveyId = _survey.Id,
                        ActionCode = _actionCode,
                        QuestionAnswers = Questions.Where(q => q.IsRequired || q.AnswerValue != null).Select(
                            q => new QuestionAnswer {
                                QuestionId = q.QuestionId,
                                AnswerValue = q.AnswerValue ?? "",
                            }).ToList()
                    });
                }
                catch (Exception)
                {
                }
                // Reached after the save attempt whether or not it threw.
                Hide();
            });

        public SurveyViewModel(Survey survey, string actionCode)
        {
            _survey = survey;
            _actionCode = actionCode;
            // Each question view model gets this instance as well as its question.
            Questions = survey.Questions.Select(q => new QuestionVM(this, q)).ToList();
            RefreshState();
        }
        
        public void RefreshState()
        {
            IsValid = Questions.All(q => q.IsValid);
            // IsValid has a private setter with no notification of its own, so the change is
            // raised here on every call, even when the value is unchanged.
            RaisePropertiesChanged(nameof(IsValid));
        }
    }
}
