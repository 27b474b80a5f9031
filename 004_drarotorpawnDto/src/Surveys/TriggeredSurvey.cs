/*
 * A survey returned for a triggered action, together with that action's code.
 */
namespace drarotor.pawn.Dto.Surveys;

public class TriggeredSurvey
{
    public Survey Survey { get; set; }
    public string ActionCode { get; set; }
}
