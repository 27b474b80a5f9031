/*
 * Wraps a survey question for binding by exposing its fields read-only and holding the user's
 * answer. Each change to the answer re-raises IsValid and asks the owning SurveyViewModel to
 * refresh its state.
 */
using System;
using drarotor.pawn.Dto.Surveys;

namespace drarotor.pawn.ViewModels
{
    /// <summary>
    /// Вопрос опроса
    /// </summary>
    public class QuestionVM : PropertyChangedImpl
    {
        readonly Question _question;

        string _answerValue;

        public SurveyViewModel SurveyVM { get; }

        public int QuestionId => _question.Id;

        public QuestionTypeEnum Type => _question.Type;

        public string Text => _question.Text;

        public string DisplayText => Text;

        public bool IsRequired => _question.IsRequired;

        public System.Collections.Generic.IList<QuestionOption> Options => _question.Options;

        /// <summary>
        /// Ответ
        /// </summary>
        public string AnswerValue
        {
            get => _answerValue;
            set
            {
                // Runs only when Set reports a real change, so assigning the same answer does not
                // refresh the survey. An empty string counts as answered, because IsValid fails
                // only on null.
                if (Set(ref _answerValue, value))
                {
                    RaisePropertiesChanged(nameof(IsValid));
                    SurveyVM.RefreshState();
                }
            }
        }

        /// <summary>
        /// Вопрос необязательный или ответ на вопрос заполнен
        /// </summary>
        public bool IsValid => !IsRequired || AnswerValue != null;

        /// <summary>
        /// The survey passed here must not be null, because every answer change calls its
        /// RefreshState.
        /// </summary>
        public QuestionVM(SurveyViewModel surveyVM, Question question)
        {
            SurveyVM = surveyVM;
            _question = question;
        }
    }
}
