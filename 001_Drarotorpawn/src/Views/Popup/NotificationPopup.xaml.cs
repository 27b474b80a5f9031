/*
 * Shows a popup with a caption and message text and, once the user closes it, removes it from the
 * popup stack and then runs an optional caller-supplied callback. The close button, the hardware
 * back button and background taps all go through the same close handler.
 */
using Rg.Plugins.Popup.Extensions;
using Rg.Plugins.Popup.Pages;
using System;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using drarotor.pawn.Classes;

namespace drarotor.pawn
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class NotificationPopup : PopupPage
    {
        /// <summary>
        /// Callback awaited after the popup is removed; null means closing does nothing more.
        /// </summary>
        private readonly Func<Task> _closeActionAsync;
        public NotificationPopup()
        {
            InitializeComponent();
        }

        public NotificationPopup(string caption, string content, Func<Task> closeActionAsync = null)
        {
            InitializeComponent();

            Caption.Text = caption;
            Content.Text = content;
            _closeActionAsync = closeActionAsync;
        }

        /// <summary>
        /// Wraps a synchronous action as a completed task so both constructors share one close
        /// path; a null action stays null.
        /// </summary>
        public NotificationPopup(string caption, string content, Action closeAction)
            : this(caption, content, closeAction == null ? null : ()=> { closeAction(); return Task.CompletedTask; }) { }

        /// <summary>
        /// Removes the popup before running the callback; an exception from either step shows a
        /// toast instead of escaping this async void handler.
        /// </summary>
        private async void HandleOnCloseClickedAsync(object sender, object e)
        {
            try
            {
                await Navigation.RemovePopupPageAsync(this);

                if (_closeActionAsync != null)
                {
                    await _closeActionAsync();
                }
            }
            catch
            {
                await CommonFunctions.SendToastMessageAsync("Что то пошло не так.");
            }

        }

        protected override bool OnBackButtonPressed()
        {
            HandleOnCloseClickedAsync(this, EventArgs.Empty);
            // Returning true consumes the back press, so only the handler closes the popup.
            return true;
        }

        protected override bool OnBackgroundClicked()
        {
            var parentResult = base.OnBackgroundClicked();
            // A false result from the base class means background taps should not close this
            // popup.
            if (parentResult == false)
            {
                return false;
            }

            HandleOnCloseClickedAsync(this, EventArgs.Empty);
            // Returns false even after closing, so the close is left to the handler, which also
            // runs the callback.
            return false;
        }
    }
}
