/*
 * Swaps a large header for a compact main header, with an entrance animation for a logo and
 * caption, when the attached ScrollView or CollectionView scrolls past a threshold, and plays the
 * exit animation when it scrolls back. Both scroll handlers pass their vertical offset to one
 * async routine. _ishide, true after attaching, records which state is shown, so animations start
 * only on a crossing. Each state change first cancels running animations and snaps the controls to
 * their start values, so a reversal during an animation begins from a known position. Failures are
 * reported through CommonFunctions.SendErrorMessageAsync.
 */
using System;
using System.Threading.Tasks;
using Xamarin.Forms;
using drarotor.pawn.Classes;

namespace drarotor.pawn
{
    public class ScrollBehaviorv3 : Behavior<View>
    {
        /// <summary>
        /// Animation length in milliseconds; the main header's fade-out uses 150 + 150 / 2 = 225.
        /// </summary>
        private const int _animationTime = 150;
        private ContentView _headerControl;
        private ContentView _mainHeaderControl;
        private ContentView _logoControl;
        private ContentView _captionControl;
        private ContentView _borderControl;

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

        public ContentView LogoControl
        {
            get => _logoControl;
            set => _logoControl = value;
        }

        public ContentView CaptionControl
        {
            get => _captionControl;
            set => _captionControl = value;
        }

        public ContentView BorderControl
        {
            get => _borderControl;
            set => _borderControl = value;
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

            _ishide = true;
        }

        private async void _scroll(double offset)
        {
            try
            {
                // Only these two are tested. LogoControl, CaptionControl and BorderControl must
                // also be set, or the first access to them throws into the catch below.
                if ((_headerControl != null) && (_mainHeaderControl != null))
                {
                    // The threshold is the large header's height minus the main header's height,
                    // less a small tolerance, so heights of 300 and 60 switch at offset 240.
                    if (offset >= _headerControl.Height - _mainHeaderControl.Height - 0.00001)
                    {
                        if (_ishide == true)
                        {
                            // The flag flips before any await, so a scroll event that arrives
                            // mid-animation already sees the new state and can start the reverse
                            // transition.
                            _ishide = false;
                            _logoControl.CancelAnimations();
                            _captionControl.CancelAnimations();
                            _mainHeaderControl.CancelAnimations();

                            // The large header disappears at once while the main header and border
                            // appear. The logo starts 200 to the right and the caption 80 lower,
                            // both transparent, and then they slide and fade into place together.
                            _headerControl.Opacity = 0;
                            _mainHeaderControl.Opacity = 1;
                            _borderControl.Opacity = 1;

                            _logoControl.TranslationX = 200;
                            _logoControl.Opacity = 0;
                            _captionControl.TranslationY = 80;
                            _captionControl.Opacity = 0;

                            await Task.WhenAll(new[]
                            {
                                _logoControl.TranslateTo(0, 0, _animationTime),
                                _captionControl.TranslateTo(0, 0, _animationTime),
                                _captionControl.FadeTo(1, _animationTime),
                                _logoControl.FadeTo(1, _animationTime)
                            });
                        }
                    }
                    else
                    {
                        if (_ishide == false)
                        {
                            _ishide = true;

                            _logoControl.CancelAnimations();
                            _captionControl.CancelAnimations();
                            _mainHeaderControl.CancelAnimations();

                            // The reverse path restores the large header, hides the border and
                            // resets the logo and caption to their rest positions. It then moves
                            // them out the way they came, while the main header fades out more
                            // slowly.
                            _headerControl.Opacity = 1;
                            _mainHeaderControl.Opacity = 1;
                            _borderControl.Opacity = 0;

                            _logoControl.TranslationX = 0;
                            _logoControl.Opacity = 1;
                            _captionControl.TranslationY = 0;
                            _captionControl.Opacity = 1;

                            await Task.WhenAll(new[]
                            {
                                _logoControl.TranslateTo(200, 0, _animationTime),
                                _captionControl.TranslateTo(0, 80, _animationTime),
                                _captionControl.FadeTo(0, _animationTime),
                                _logoControl.FadeTo(0, _animationTime),
                                _mainHeaderControl.FadeTo(0, _animationTime + _animationTime / 2)
                            });
                        }
                    }
                }
            }
            catch (Exception e)
            {
                await CommonFunctions.SendErrorMessageAsync(null, e);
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
