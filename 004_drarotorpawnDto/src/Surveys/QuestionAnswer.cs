/*
 * A partner's answer to one question, held as a string value.
 */
namespace drarotor.pawn.Dto.Surveys;

public class QuestionAnswer
{
    public int QuestionId { get; set; }
    public string AnswerValue { get; set; }
}
