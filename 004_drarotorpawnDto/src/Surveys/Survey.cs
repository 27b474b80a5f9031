/*
 * A survey with code, title, start and end texts, a creation time with offset, and its questions.
 */
using System;
using System.Collections.Generic;

namespace drarotor.pawn.Dto.Surveys;

public class Survey
{
    public int Id { get; set; }
    public string Code { get; set; }
    public string Title { get; set; }
    public string StartDesc { get; set; }
    public string EndDesc { get; set; }
    public DateTimeOffset CreatedDate { get; set; }

    public IList<Question> Questions { get; set; }
}
