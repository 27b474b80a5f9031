/*
 * Order amount, currency and description. The payment create, refund and notification models all
 * share it.
 */
namespace drarotor.pawn.Dto.ApiModels.WireBank;

public class OrderDto
{
    public decimal Amount { get; set; }

    public string Currency { get; set; }

    public string Description { get; set; }
}
