using System;
using System.Windows.Input;
using Xamarin.Forms;
using drarotor.pawn.Classes;

namespace drarotor.pawn.Infrastructure
{

    /// <summary>
    /// Команда которую будем ассоциировать с компонентом параграфом формы. Эта команда закроет текущую модальную страницу
    /// и вернет нас на предыдущую страницу
    /// </summary>
    public class NavigateBackCommand : ICommand
    {
        private readonly INavigation _navigation;

        public NavigateBackCommand(INavigation navigation)
        {
            _navigation = navigation;
        }

        public event System.EventHandler? CanExecuteChanged;

        /// <summary>
        /// метод проверяет возможность выполнения, можно реализовать таким образом, что если команда может возвращать false,
        /// то визуальный элемент будет иметь disabled состояние (не активный), например кнопка не будет активна
        /// на нее нельзя будет нажать, и соответственно событие отправленное с этой кнопки так же перехвачено не будет
        /// </summary>
        public bool CanExecute(object parameter)
        {
            // Always true, so a control bound to this command is never disabled.
            return true;
        }

        /// <summary>
        /// Сама логика нашей команды, которую выполнить если событие было вызвано
        /// </summary>
        public async void Execute(object parameter)
        {
            // Execute is async void because ICommand.Execute returns void. Nothing awaits it, so
            // every exception has to be caught here or it escapes the caller.
            try
            {
                await _navigation.PopModalAsync();
            }
            catch (Exception ex)
            {
                // Any failure of the pop is reported through the same navigation object instead of
                // being thrown.
                await CommonFunctions.SendErrorMessageAsync(_navigation, ex);
            }
        }
    }
}
