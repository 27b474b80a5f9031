/*
 * Drives a view with two lists, actions and push notifications, each of which opens its own bottom
 * sheet when an item is tapped. The tapped notification is kept in a field so the open-link button
 * can later launch its Url in the browser. Pull-to-refresh reloads actions through ClientService
 * and reports failures through CommonFunctions. Hide and CancelBackButtonPress close the two
 * sheets, and two property-change handlers animate the lists and a border as they appear.
 */
using RestSharp;
using System;
using System.ComponentModel;
using System.Threading.Tasks;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using drarotor.pawn.Classes;
using drarotor.pawn.Services;
using drarotor.pawn.ViewModels;

namespace drarotor.pawn
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ActionInfoView : ContentView, ISlideControl
    {
        /// <summary>
        /// Set by the notification tap handler and read by the open-link button; it stays set after
        /// the sheet closes.
        /// </summary>
        PushNotificationView _currentNotification;

        public ActionInfoView()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Searches _refreshActionView rather than the view argument, and returns null when no
        /// element has that name.
        /// </summary>
        private Label _getLabelFromView(RefreshView view, string name)
        {
            var element = _refreshActionView.FindByName(name); // Поиск по имени внутри RefreshView
            if (element != null)
            {
                return (Label)element;
            }
            return null;
        }

        public void Hide()
        {
            // Both sheets are closed and both lists are scrolled back to their first item, so the
            // next showing starts at the top.
            _bottomControl.Hide();
            _notificationBottomControl.Hide();
            _actionCollectionView.ScrollTo(0);
            _actionNotificationCollectionView.ScrollTo(0);
        }

        public bool CancelBackButtonPress()
        {
            // Closes one sheet per back press, the action sheet before the notification sheet;
            // true means the press was consumed, false lets the caller handle it.
            if (_bottomControl.IsVisible)
            {
                _bottomControl.Hide();
                return true;
            }
            if (_notificationBottomControl.IsVisible)
            {
                _notificationBottomControl.Hide();
                return true;
            }
            return false;
        }

        public void Show()
        { 
        }

        private void _actionCollectionView_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "IsVisible")
            {
                var collectionView = sender as CollectionView;
                if (collectionView.IsVisible)
                {
                    // Opacity is reset to 0 first so the 150 ms fade always starts from invisible;
                    // hiding is not animated.
                    collectionView.Opacity = 0;
                    collectionView.FadeTo(1, 150);
                }
            }
        }

        private void _specActionButton_TappedOrClickEvent(object sender, EventArgs e)
        {
            // Both buttons only flip the shared ClientService.Data.IsSpec flag: true here, false
            // for the notification button.
            ClientService.Data.IsSpec = true;
        }

        private void _notificationButton_TappedOrClickEvent(object sender, EventArgs e)
        {
            ClientService.Data.IsSpec = false;
        }

        private async void _openUrlButton_Clicked(object sender, EventArgs e)
        {
            try
            {
                // Does nothing when no notification has been tapped or its Url is empty.
                if (_currentNotification != null && !String.IsNullOrEmpty(_currentNotification.Url))
                {
                    await Browser.OpenAsync(_currentNotification.Url);
                }
            }
            catch (Exception ex)
            {
                await CommonFunctions.SendErrorMessageAsync(null, ex);
            }
        }

        private void _activeBorder_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "IsVisible")
            {
                var border = sender as BoxView;
                if (border.IsVisible)
                {
                    // Width grows from 0 to full size over 250 ms each time the border becomes
                    // visible.
                    border.ScaleX = 0;
                    border.ScaleXTo(1, 250);
                }
            }
        }

        private async void _refreshActionView_Refreshing(object sender, EventArgs e)
        {
            try
            {
                // The spinner is cleared at once, so the reload runs without the refresh
                // indicator; only on iOS is there a 1000 ms wait first.
                _refreshActionView.IsRefreshing = false;
                if (Device.RuntimePlatform == "iOS")
                {
                    await Task.Delay(1000);
                }
                // A false result is reported as a server error, while exceptions go to the generic
                // error message.
                if (!await ClientService.GetActions())
                {
                    CommonFunctions.SendServerErrorMessage();
                }
            }
            catch (Exception ex)
            {
                await CommonFunctions.SendErrorMessageAsync(null, ex);
            }
        }

        private void ZClickControl_TappedOrClickEvent(object sender, object e)
        {
            // Taps whose CommandParam is not an ActionView are ignored.
            var action = (sender as ZClickControl)?.CommandParam as ActionView;
            if (action != null)
            {
                _bottomControl.BindingContext = action;
                _bottomControl.Show();
            }
        }

        private void ZClickControl_TappedOrClickEvent_1(object sender, object e)
        {
            // A non-notification param overwrites the field with null, which makes the open-link
            // button do nothing.
            _currentNotification = (sender as ZClickControl)?.CommandParam as PushNotificationView;          
            if (_currentNotification != null)
            {
                _notificationBottomControl.BindingContext = _currentNotification;
                _notificationBottomControl.Show();
            }
        }
    }
}
