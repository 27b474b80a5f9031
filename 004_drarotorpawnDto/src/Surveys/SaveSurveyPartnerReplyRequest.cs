/*
 * Request to save one partner's reply to a survey.
 */
namespace drarotor.pawn.Dto.Surveys;

public class SaveSurveyPartnerReplyRequest
{
    public string PartnerCode { get; set; }
    public SurveyReply Reply { get; set; }
}
