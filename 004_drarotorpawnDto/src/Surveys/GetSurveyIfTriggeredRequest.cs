/*
 * Asks whether a partner's action triggers a survey, by partner code and action code.
 */
namespace drarotor.pawn.Dto.Surveys;

public class GetSurveyIfTriggeredRequest
{
    public string PartnerCode { get; set; }
    public string RequestedActionCode { get; set; }
}
