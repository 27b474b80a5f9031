/*
 * Card details nested in a payment method: fingerprint, brand, country, bank and type, all as
 * strings.
 */
namespace drarotor.pawn.Dto.ApiModels.WireBank;

public class CardDto
{
    public string Fingerprint { get; set; }

    public string Brand { get; set; }

    public string Country { get; set; }

    public string Bank { get; set; }

    public string Type { get; set; }
}
