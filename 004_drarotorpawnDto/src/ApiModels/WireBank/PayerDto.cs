/*
 * Amount and currency attributed to the payer in a Wirebank notification.
 */
namespace drarotor.pawn.Dto.ApiModels.WireBank;

public class PayerDto
{
    public decimal Amount { get; set; }

    public string Currency { get; set; }
}
