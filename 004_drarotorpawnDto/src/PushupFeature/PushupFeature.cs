/*
 * Status enums for deliveries and tasks; an unset value of either defaults to Created.
 */
namespace drarotor.pawn.Dto.PushupFeature
{
    public enum DeliveryStatus
    {
        Created,

        Sent,

        Received,

        Error
    }

    public enum TaskStatus
    {
        Created,

        Running,

        Completed
    }
}
