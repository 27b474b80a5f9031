/*
 * Payment method type and account, with the card details nested in Card.
 */
namespace drarotor.pawn.Dto.ApiModels.WireBank;

public class PayMethodDto
{
    public string Type { get; set; }

    public string Account { get; set; }

    public CardDto Card { get; set; }
}
