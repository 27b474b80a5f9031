// Stand-in helper for the headless host (no Xamarin.Forms counterpart): one tap on a view as a phone would deliver it.
using System.Linq;
using Xamarin.CommunityToolkit.Effects;

namespace Xamarin.Forms.Internals
{
    public static class DeviceInput
    {
        /// <summary>
        /// A tap on this view: its TouchEffect command (with its parameter), its tap gesture recognizers, and for a Button its click.
        /// Nothing happens on a disabled or hidden view. Returns whether the view reacts to taps.
        /// </summary>
        public static bool Tap(View view)
        {
            if (view == null || !view.IsEnabled || !view.IsVisible) return false;
            bool handled = false;
            var touch = TouchEffect.GetCommand(view);
            if (touch != null && TouchEffect.GetIsAvailable(view))
            {
                var p = TouchEffect.GetCommandParameter(view);
                if (touch.CanExecute(p)) touch.Execute(p);
                handled = true;
            }
            foreach (var tap in view.GestureRecognizers.OfType<TapGestureRecognizer>().ToList())
            {
                tap.SendTapped(view);
                handled = true;
            }
            if (view is Button button)
            {
                button.SendClicked();
                handled = true;
            }
            return handled;
        }

        /// <summary>Whether a tap on this view would do anything.</summary>
        public static bool IsTappable(View view)
            => view != null && (TouchEffect.GetCommand(view) != null || view.GestureRecognizers.OfType<TapGestureRecognizer>().Any() || view is Button);
    }
}
