/*
 * A control that can be shown or hidden, and that answers back-button presses with a bool.
 */
namespace drarotor.pawn
{
    public interface ISlideControl
    {
        void Hide();
        void Show();
        bool CancelBackButtonPress();
    }
}
