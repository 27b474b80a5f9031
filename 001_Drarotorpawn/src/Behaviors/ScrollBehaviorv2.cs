/*
 * Switches between a large header and a compact main header as the attached ScrollView or
 * CollectionView scrolls, and moves the large header in parallax. The _ishide flag records whether
 * the main header is hidden and starts true on attach. Because of it, the show and hide animations
 * start only when the offset crosses the threshold, not on every scroll event. Animations are
 * started without awaiting, so the handler returns at once.
 */
using Xamarin.Forms;

namespace drarotor.pawn
{
    public class ScrollBehaviorv2 : Behavior<View>
    {
        private ContentView _headerControl;
        private ContentView _mainHeaderControl;

        private bool _ishide;

        public ContentView HeaderControl
        {
            get => _headerControl;
            set => _headerControl = value;
        }

        public ContentView MainHeaderControl
        {
            get => _mainHeaderControl;
            set => _mainHeaderControl = value;
        }

        /// <summary>
        /// When true, the large header moves by the full offset instead of a quarter of it.
        /// </summary>
        public bool OnTop { get; set; }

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

            _ishide = true;
        }

        private void _scroll(double offset)
        {
            if ((_headerControl != null) && (_mainHeaderControl != null))
            {
                // The threshold is the large header's height minus the main header's height, less
                // a tiny tolerance for floating-point values. Example: heights of 300 and 60 give
                // 240, so an offset of 250 shows the main header.
                if (offset >= _headerControl.Height - _mainHeaderControl.Height - 0.00001)
                {
                    if (this._ishide == true)
                    {
                        this._ishide = false;
                        _mainHeaderControl.TranslateTo(0, 0, 250);
                        _mainHeaderControl.FadeTo(1, 100);
                        _headerControl.FadeTo(0, 100);
                    }
                }
                else
                {
                    if (this._ishide == false)
                    {
                        this._ishide = true;
                        // Hiding slides the main header up by its own height over 250 ms, while
                        // the fades take 100 ms.
                        _mainHeaderControl.TranslateTo(0, -_mainHeaderControl.Height, 250);
                        _mainHeaderControl.FadeTo(0, 100);
                        _headerControl.FadeTo(1, 100);
                    }
                }
            }

            // Runs on every event, whatever the threshold state. With a header of 300 and an
            // offset of 100, the header moves by 25, or by 100 when OnTop is set.
            if (_headerControl != null)
            {
                if (offset < _headerControl.Height)
                {
                    if (this.OnTop)
                    {
                        _headerControl.TranslationY = offset;
                    }
                    else
                    {
                        _headerControl.TranslationY = offset / 4.0;
                    }
                }
                else
                {
                    _headerControl.TranslationY = 0;
                }
            }
        }

        private void Bindable_Scrolled(object sender, ScrolledEventArgs e)
        {
            this._scroll(e.ScrollY);
        }

        private void Collview_Scrolled(object sender, ItemsViewScrolledEventArgs e)
        {
            this._scroll(e.VerticalOffset);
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
