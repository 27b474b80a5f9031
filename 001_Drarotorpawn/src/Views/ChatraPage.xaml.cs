/*
 * Shows a chat widget in a web view inside a modal page, with a loading indicator until loading
 * finishes. Completion arrives either from the web view's Navigated event or from a
 * "WebViewNavigated" message, and both mark the page loaded so later appearances skip the
 * indicator. Appearing and disappearing broadcast show and hide messages keyed by Config values.
 * The cancel button closes the modal and passes any failure to
 * CommonFunctions.SendErrorMessageAsync.
 */
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using drarotor.pawn.Dto;
using drarotor.pawn.ViewModels;
using drarotor.pawn.Classes;
using Xamarin.Essentials;

namespace drarotor.pawn
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ChatraPage : ContentPage
    {
        private bool _isLoading
        {
            get => _isLoading;
            // True shows the indicator and hides the web view; false does the reverse. Nothing is
            // stored, so lasting state lives in _isLoaded.
            set
            {
                _isLoadingIndicator.IsRunning = value;
                _isLoadingIndicator.IsVisible = value;
                _chartraWebView.IsVisible = !value;
            }
        }
        /// <summary>
        /// Once true it is never reset, so the indicator appears only before the first completed
        /// load.
        /// </summary>
        private bool _isLoaded = false;

        #region constructor

        public ChatraPage(ClientView client)
        {
            InitializeComponent();

            _chartraWebView.Source = "https://jivo.chat/YOUR_WIDGET_ID";

            // Lets code outside the page report that loading finished, with the same effect as the
            // Navigated handler.
            MessagingCenter.Subscribe<object>
                (this, "WebViewNavigated", (sender) =>
                {
                    _isLoaded = true;
                    _isLoading = false;
                });
        }
        #endregion

        #region methods

        public void Hide()
        {
        }

        public void Show()
        {
        }

        public bool CancelBackButtonPress()
        {
            return false;
        }
        #endregion

        #region event handlers

            private async void _cancelButton_Clicked(object sender, EventArgs e)
        {
            try
            {
                await Navigation.PopModalAsync();
            }
            catch (System.Exception error)
            {
                await CommonFunctions.SendErrorMessageAsync(Navigation, error);
            }
        }

        private void ContentPage_Appearing(object sender, EventArgs e)
        {
            if(!_isLoaded)
            {
                _isLoading = true;
            }
            // Sent on every appearance, whether or not loading has finished.
            MessagingCenter.Send(this, Config.ChatraPageShowMessage, "ChatraPageShow");
        }

        private void ContentPage_Disappearing(object sender, EventArgs e)
        {
            // Restores the web view on leaving, so an unfinished load does not leave it hidden.
            _isLoading = false;
            MessagingCenter.Send(this, Config.ChatraPageHideMessage, "ChatraPageHide");
        }

        private void _chartraWebView_Navigating(object sender, WebNavigatingEventArgs e)
        {

        }

        private void _chartraWebView_Navigated(object sender, WebNavigatedEventArgs e)
        {
            _isLoaded = true;
            _isLoading = false;
        }
        #endregion
    }
}
