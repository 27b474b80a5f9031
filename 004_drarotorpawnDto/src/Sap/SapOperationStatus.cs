/*
 * Operation status in the Sap namespace: Created, Success or Error.
 */
namespace drarotor.pawn.Dto.Sap
{
  public enum SapOperationStatus
  {
    Created,
    Success,
    Error
  }
}
