/*
 * One choice of a question: its text, value and order.
 */
namespace drarotor.pawn.Dto.Surveys;

public class QuestionOption
{
    public string Text { get; set; }
    public string Value { get; set; }
    public int Order { get; set; }
}
