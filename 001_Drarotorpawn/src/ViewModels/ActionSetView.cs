/*
 * Groups action view models and push-notification view models for one screen, copying each input
 * sequence into its own ObservableCollection so bindings can track later additions and removals.
 * MainAction is picked once in the constructor, and nothing else here recomputes state.
 */
using System.Collections.Generic;
using System.Linq;
using System.Collections.ObjectModel;

namespace drarotor.pawn.ViewModels
{
    public class ActionSetView : BaseNotifyView
    {
        ObservableCollection<ActionView> _specActions;

        ObservableCollection<PushNotificationView> _notifications;        

        ActionView _mainAction;

        public ActionSetView(IEnumerable<ActionView> specActions, IEnumerable<PushNotificationView> notifications)
        {
            _specActions = new ObservableCollection<ActionView>(specActions);

            _notifications = new ObservableCollection<PushNotificationView>(notifications);            

            // First action, or null when specActions is empty; it is not updated if SpecActions
            // changes later.
            _mainAction = _specActions.FirstOrDefault();

            _recalc();
        }

        public ObservableCollection<ActionView> SpecActions
        {
            get { return _specActions; }
        }

        public ObservableCollection<PushNotificationView> Notifications
        {
            get { return _notifications; }
        }

        public ActionView MainAction
        {
            get { return _mainAction; }
        }

        #region Сервисные методы             

        protected override void _recalc()
        {
        }

        #endregion
    }
}
