/*
 * A filled-in survey: survey id, action code and one answer per question.
 */
using System.Collections.Generic;

namespace drarotor.pawn.Dto.Surveys;

public class SurveyReply
{
    public int SurveyId { get; set; }
    public string ActionCode { get; set; }
    public IList<QuestionAnswer> QuestionAnswers { get; set; }
}
