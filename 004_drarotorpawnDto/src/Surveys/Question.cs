/*
 * One survey question with type, text, position and required flag; Options lists its choices, each
 * with its own order.
 */
using System.Collections.Generic;

namespace drarotor.pawn.Dto.Surveys;

public class Question
{
    public int Id { get; set; }
    public QuestionTypeEnum Type { get; set; }
    public string Text { get; set; }
    public int Order { get; set; }
    public bool IsRequired { get; set; }
    public IList<QuestionOption> Options { get; set; }
}
