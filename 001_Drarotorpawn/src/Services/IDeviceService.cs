/*
 * Device services: a device id, the push token, a notification-click event and its raiser, the app
 * version and opening the store.
 */
using System;
using System.Threading.Tasks;

namespace drarotor.pawn.Services
{
    public interface IDeviceService
    {
        string GetDeviceGuid();

        Task<string> GetPushToken();

        event EventHandler NotificationClicked;
        void OnNotificationClicked();

        Version GetVersion();
        void OpenAppStore();
    }
}
