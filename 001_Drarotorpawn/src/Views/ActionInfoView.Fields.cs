/*
 * Holds the view's references to its header grid, two ZClickControl fields, refresh view, two
 * collection views and two ZBottomControl fields, plus two small loader classes. Each loader keeps
 * a back reference to the owning view. It builds one list item by calling that view's factory
 * method, so items are created by the view instance itself.
 */
using Xamarin.Forms;

namespace drarotor.pawn
{
    public partial class ActionInfoView : ContentView, ISlideControl
    {
        private Grid _mainHeader;
        private ZClickControl _specActionButton;
        private ZClickControl _notificationButton;
        private RefreshView _refreshActionView;
        private CollectionView _actionCollectionView;
        private CollectionView _actionNotificationCollectionView;
        private ZBottomControl _bottomControl;
        private ZBottomControl _notificationBottomControl;

        /// <summary>Загрузчик шаблона специального предложения</summary>
        private sealed class ActionTemplateLoader
        {
            internal object[] parentValues;
            internal ActionInfoView root;

            internal object LoadDataTemplate() => root.CreateActionItemView();
        }

        /// <summary>Загрузчик шаблона уведомления</summary>
        private sealed class NotificationTemplateLoader
        {
            internal object[] parentValues;
            internal ActionInfoView root;

            internal object LoadDataTemplate() => root.CreateNotificationItemView();
        }
    }
}
