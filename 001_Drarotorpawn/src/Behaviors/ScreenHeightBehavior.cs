/*
 * Each time the page appears, stretches its content so it fills at least the visible height of its
 * ScrollView below an optional header, then scrolls back to the top without animation. When the
 * page disappears the stretch is undone, so the next appearance starts from the natural height.
 */
using System;
using Xamarin.Forms;
using drarotor.pawn.Classes;

namespace drarotor.pawn
{
    public class ScreenHeightBehavior : Behavior<Page>
    {
        private View _contentControl;
        private ScrollView _scrollViewControl;
        private View _mainHeaderControl;

        public View ContentControl
        {
            get => _contentControl;
            set => _contentControl = value;
        }

        public ScrollView ScrollViewControl
        {
            get => _scrollViewControl;
            set => _scrollViewControl = value;
        }

        public View MainHeaderControl
        {
            get => _mainHeaderControl;
            set => _mainHeaderControl = value;
        }

        protected override void OnAttachedTo(Page bindable)
        {
            bindable.Appearing += Bindable_Appearing;
            bindable.Disappearing += Bindable_Disappearing;
            base.OnAttachedTo(bindable);
        }

        private void Bindable_Disappearing(object sender, EventArgs e)
        {
            if (_contentControl != null)
            {
                // -1 clears the height request, letting the content measure itself again.
                _contentControl.HeightRequest = -1;
            }
        }

        private void Bindable_Appearing(object sender, EventArgs e)
        {
            if (_contentControl != null && _scrollViewControl != null)
            {
                // Header height plus 2; with no header only the 2 applies. Example: a scroll
                // height of 800 and a header of 60 give 62, so content 500 high is requested at
                // 738.
                var sizmenu = (_mainHeaderControl?.Height ?? 0) + 2;

                if (_contentControl.Height < _scrollViewControl.Height - sizmenu)
                {
                    _contentControl.HeightRequest = _scrollViewControl.Height - sizmenu;
                }

                _scrollViewControl.ScrollToAsync(0, 0, false);
            }
        }

        protected override void OnDetachingFrom(Page bindable)
        {
            bindable.Appearing -= Bindable_Appearing;
            bindable.Disappearing -= Bindable_Disappearing;

            base.OnDetachingFrom(bindable);
        }
    }
}
