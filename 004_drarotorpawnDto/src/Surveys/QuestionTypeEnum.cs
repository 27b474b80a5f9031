/*
 * Kinds of survey question: free text, multiline, rating, or three option styles.
 */
namespace drarotor.pawn.Dto.Surveys;

public enum QuestionTypeEnum
{
    Text,
    Multiline,
    Rating,
    SelectOptions,
    RadioOptions,
    CheckOptions
}
