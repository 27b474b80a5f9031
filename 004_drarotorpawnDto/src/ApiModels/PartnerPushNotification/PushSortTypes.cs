/*
 * Sort keys for push sub-tasks (by send date) and push tasks (by creation date).
 */
namespace drarotor.pawn.Dto.ApiModels.PartnerPushNotification
{
    public enum PushSubTaskSortType
    {
        DateSent
    }

    public enum PushTaskSortType
    {
        DateCreated
    }
}
