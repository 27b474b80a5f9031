/*
 * Wallet id with its amount and currency, as it appears in the payment, refund and notification
 * models.
 */
namespace drarotor.pawn.Dto.ApiModels.WireBank;

public class WalletDto
{
    public int Id { get; set; }

    public decimal Amount { get; set; }

    public string Currency { get; set; }
}
