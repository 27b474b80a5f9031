/*
 * Drives a header parallax from the vertical offset of the attached ScrollView or CollectionView;
 * other view types get no subscription. Both scroll handlers forward their offset to one shared
 * routine. That routine moves the header's content and fades in a smaller header as the large
 * header scrolls away.
 */
using Xamarin.Forms;

namespace drarotor.pawn
{
    public class ScrollBehavior : Behavior<View>
    {
        private ContentView _headerControl;
        private ContentView _smallHeaderControl;

        public ContentView HeaderControl
        {
            get => _headerControl;
            set => _headerControl = value;
        }

        public ContentView SmallHeaderControl
        {
            get => _smallHeaderControl;
            set => _smallHeaderControl = value;
        }

        protected override void OnAttachedTo(View bindable)
        {
            var scrollviewControl = bindable as ScrollView;
            if (scrollviewControl != null)
            {
                scrollviewControl.Scrolled += Bindable_Scrolled;
            }

            if (bindable is CollectionView collectionView)
            {
                collectionView.Scrolled += Collview_Scrolled;
            }
            base.OnAttachedTo(bindable);
        }

        /// <summary>
        /// While the offset is below the header's height, the header content moves down by half the
        /// offset and the small header's opacity grows from 0 toward 1. Past that height the
        /// translation resets to 0 and opacity holds at 1. Example: a header of 200 and an offset
        /// of 50 give TranslationY 25 and opacity 0.25.
        /// </summary>
        private void _scroll(double offset)
        {
            if (_headerControl != null)
            {
                if (_headerControl.Height > offset)
                {
                    _headerControl.Content.TranslationY = offset / 2.0;
                    // The small header is optional; without it only the translation is applied.
                    if (_smallHeaderControl != null)
                    {
                        _smallHeaderControl.Content.Opacity = offset / _headerControl.Height;
                    }
                }
                else
                {
                    _headerControl.Content.TranslationY = 0;
                    if (_smallHeaderControl != null)
                    {
                        _smallHeaderControl.Content.Opacity = 1;
                    }
                }
            }
        }

        private void Bindable_Scrolled(object sender, ScrolledEventArgs e)
        {
            _scroll(e.ScrollY);
        }

        private void Collview_Scrolled(object sender, ItemsViewScrolledEventArgs e)
        {
            _scroll(e.VerticalOffset);
        }

        protected override void OnDetachingFrom(View bindable)
        {
            var scrollviewControl = bindable as ScrollView;
            if (scrollviewControl != null)
            {
                scrollviewControl.Scrolled -= Bindable_Scrolled;
            }

            if (bindable is CollectionView collectionView)
            {
                collectionView.Scrolled -= Collview_Scrolled;
            }

            base.OnDetachingFrom(bindable);
        }
    }
}
