/*
 * Platform notification contract. A notification is either tagged with a NotifyTypeEnum category
 * or carries an action, and both forms take a URL.
 */
namespace drarotor.pawn.Classes
{
    public interface INotificationService
    {
        void SendNotification(string title, string messageBody, NotifyTypeEnum notifyType, string url);
        void SendNotificationWithAction(string title, string messageBody, string url);
    }

    public enum NotifyTypeEnum
    {
        CategoryPromo,
        CategoryEvent,
        CategoryError
    }
}
