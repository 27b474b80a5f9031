namespace drarotor.pawn.Dto.Tickets;

/// <summary>
/// Request for the loan conditions link; Burks is its only input.
/// </summary>
public class LoanConditionsUrlRequest
{
    public string Burks { get; set; } // Название действия ЛК, в котором нужно отобразить URL на условия займа (для отдельных организаций)
}
