/*
 * Amount and currency carried in the Extra part of a Wirebank notification.
 */
namespace drarotor.pawn.Dto.ApiModels.WireBank;

public class ExtraDto
{
    public decimal Amount { get; set; }

    public string Currency { get; set; }
}
