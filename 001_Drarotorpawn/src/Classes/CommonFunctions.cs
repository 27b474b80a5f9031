/*
 * Shared UI helpers for permission checks, error popups, toasts and notification or image popups.
 * Popups are pushed through Rg PopupNavigation. Error text depends on Config.IsRelease. Release
 * builds show only a short message, while other builds add exception details and the stack trace.
 * SendErrorMessageAsync hands back a task that completes when the popup is closed, or at once if
 * showing it fails. On close it runs the caller's action, or otherwise falls back to
 * ModalHelper.NavigateToMainPage. The toast helpers need Application.Current.MainPage to be set.
 */
using Rg.Plugins.Popup.Pages;
using Rg.Plugins.Popup.Services;
using System;
using System.Linq;
using System.Threading.Tasks;
using Xamarin.CommunityToolkit.Extensions;
using Xamarin.CommunityToolkit.UI.Views.Options;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace drarotor.pawn.Classes
{
    public static class CommonFunctions
    {
        /// <summary>
        /// Requests the permission only when the current status is not Granted. The returned status
        /// can still be a refusal, so callers must check it.
        /// </summary>
        public static async Task<PermissionStatus> CheckAndRequestPermissionAsync<TPermission>(TPermission permission)
            where TPermission : Permissions.BasePermission
        {
            PermissionStatus status = await permission.CheckStatusAsync();

            if (status != PermissionStatus.Granted)
            {
                status = await permission.RequestAsync();
            }

            return status;
        }

        /// <summary>
        /// The outer task completes once the popup has been pushed. The inner task completes when
        /// the user closes it. Await both to wait for dismissal.
        /// </summary>
        public static async Task<Task> SendErrorMessageAsync(this INavigation navigation, Exception ex, string message = null, Func<Task> closeAction = null)
        {
            var closeTcs = new TaskCompletionSource<object>();

            try
            {
                string UNKNOWN_ERROR = "Что то пошло не так." + Environment.NewLine + "Возможно отсутствует связь с сервером.";

                // Release builds never show exception details, only the caller's message or the
                // generic text.
                if (Config.IsRelease())
                {
                    message = message ?? UNKNOWN_ERROR;
                }
                else
                {
                    // Each part is trimmed, its trailing periods are removed and one period is
                    // added back; empty parts are dropped. Example: "Load failed..", "Timeout"
                    // gives "Load failed. Timeout.".
                    message = string.Join(" ", new string[] { message, ex?.Message }
                        .Select(m =>
                        {
                            m = m?.Trim().TrimEnd('.').TrimEnd();
                            m = (m?.Length ?? 0) > 0 ? (m + ".") : null;

                            return m;
                        })
                        .Where(m => m != null));

                    if (ex != null)
                    {
                        message = (message + Environment.NewLine + ex.StackTrace).Trim();
                    }

                    // Reached with an empty string when there is neither a message nor an
                    // exception, so the generic text is used.
                    if (message.Length == 0)
                    {
                        message = UNKNOWN_ERROR;
                    }
                }

                var errorPopup = new NotificationPopup("Ошибка", message, async () =>
                {
                    // The inner task is completed before the close action runs, so anyone waiting
                    // resumes without waiting for navigation.
                    closeTcs.TrySetResult(null);

                    if (closeAction != null)
                    {
                        await closeAction();
                    }
                    else if (navigation != null)
                    {
                        await navigation.NavigateToMainPage();
                    }
                });
                await PopupNavigation.Instance.PushAsync(errorPopup, true);
            }
            catch
            {
                // Any failure while building or pushing the popup is swallowed. The task is still
                // completed so callers never hang.
                closeTcs.TrySetResult(null);
            }

            return closeTcs.Task;
        }

        public static Task<Task> SendErrorMessageAsync(this INavigation navigation, string message, Func<Task> closeAction = null)
        {
            return SendErrorMessageAsync(navigation, null, message, closeAction);
        }

        public static void SendServerErrorMessage()
        {
            SendToastMessage("Отсутствует связь с сервером");
        }

        public static void SendSmsSendMessage()
        {
            SendToastMessage("Данные отправлены в службу поддержки");
        }

        /// <summary>
        /// Fire-and-forget wrapper. The empty catch keeps failures from escaping an async void
        /// method.
        /// </summary>
        public static async void SendToastMessage(string message)
        {
            try
            {
                await SendToastMessageAsync(message);
            }
            catch { }
        }

        public static async Task SendToastMessageAsync(string message)
        {
            // iOS gets explicit white-on-gray styling. Other platforms get the default toast, and
            // both show for 3000 ms.
            if (Device.RuntimePlatform == Device.iOS)
            {

                var messageOptions = new MessageOptions
                {
                    Foreground = Color.White,
                    Font = Font.SystemFontOfSize(18),
                    Message = message
                };

                var options = new ToastOptions
                {
                    MessageOptions = messageOptions,
                    Duration = TimeSpan.FromMilliseconds(3000),
                    BackgroundColor = Color.Gray,
                    IsRtl = false
                };

                await Application.Current.MainPage.DisplayToastAsync(options);
            }
            else
            {
                await Application.Current.MainPage.DisplayToastAsync(message, 3000);
            }
        }

        public const string DefaultErrorMessage = "Ошибка при выполнении. Попробуйте позже.";

        /// <summary>
        /// Only the sizes and alignment passed in are applied. They go to the popup's labels named
        /// "Caption" and "Content", so those names must exist.
        /// </summary>
        public static async Task ShowPopupMessage(string title, string text, Func<Task> closeAction = null,
            double? fontSize = null, double? textHeight = null, double? subTextFontSize = null, double? subTextHeight = null, TextAlignment? subTextAlignment = null)
        {
            var popup = new NotificationPopup(title, text, closeAction);
            var caption = popup.FindByName<Label>("Caption");
            var content = popup.FindByName<Label>("Content");
            if (fontSize.HasValue) caption.FontSize = fontSize.Value;
            if (textHeight.HasValue) caption.HeightRequest = textHeight.Value;
            if (subTextFontSize.HasValue) content.FontSize = subTextFontSize.Value;
            if (subTextHeight.HasValue) content.HeightRequest = subTextHeight.Value;
            if (subTextAlignment.HasValue) content.HorizontalTextAlignment = subTextAlignment.Value;
            await PopupNavigation.Instance.PushAsync(popup, true);
        }

        /// <summary>
        /// The returned task completes when the popup is pushed, not when it is closed.
        /// </summary>
        public static Task ShowPopupImage(ImageSource imageSource)
        {
            return PopupNavigation.Instance.PushAsync(new ImagePopup(imageSource), true);
        }
    }
}
