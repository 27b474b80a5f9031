namespace drarotor.pawn.Dto.Loans
{
	/// <summary>
	/// Позиция ПЗ
	/// </summary>
	public class LoanItem
	{
		/// <summary>
		/// Код ПЗ
		/// </summary>
		public string SecurityId { get; set; }
	}
}
