/*
 * A bottom sheet overlay: a Grid holding a full-size tappable backdrop frame and a bottom-aligned
 * frame that wraps caller content in an inner frame. Show makes the grid visible, then raises its
 * opacity while sliding the inner frame up from below. Hide raises OnHide, fades back to the base
 * opacity, optionally slides the frame down, then hides the grid. Tapping the backdrop, or
 * dragging the sheet down far enough, calls Hide.
 */
using System;
using System.Threading.Tasks;
using Xamarin.Forms;
using drarotor.pawn.Classes;

namespace drarotor.pawn
{
    /// <summary>
    /// Child content written in XAML goes to FormControll, which places it inside the inner frame.
    /// </summary>
    [ContentProperty("FormControll")]
    public class ZBottomControl : Grid
    {
        private Frame _form;
        private Frame _tapContainer;
        private Frame _formContainer;
        /// <summary>
        /// Opacity of the whole control at the start of Show and at the end of Hide.
        /// </summary>
        private const double _opacity = 0.2;

        public event EventHandler OnHide;

        public ZBottomControl()
        {
            // Stays hidden until Show is called.
            IsVisible = false;

            _tapContainer = new Frame()
            {
                VerticalOptions = LayoutOptions.FillAndExpand,
            };

            _formContainer = new Frame()
            {
                VerticalOptions = LayoutOptions.End
            };

            _form = new Frame();

            _formContainer.Content = _form;

            Children.Add(_tapContainer);
            Children.Add(_formContainer);

            TapGestureRecognizer tgs = new TapGestureRecognizer();
            tgs.Tapped += TGs_Tapped;
            _tapContainer.GestureRecognizers.Add(tgs);

            PanGestureRecognizer pgr = new PanGestureRecognizer();
            pgr.PanUpdated += PGr_PanUpdated;

            _formContainer.GestureRecognizers.Add(pgr);
        }

        private void PGr_PanUpdated(object sender, PanUpdatedEventArgs e)
        {
            // Dismiss threshold is half the sheet height, capped at 150. For example, a height of
            // 400 gives 150 and a height of 200 gives 100.
            double minHeight = _formContainer.Height / 2;
            minHeight = minHeight > 150 ? 150 : minHeight;

            switch (e.StatusType)
            {
                case GestureStatus.Running:
                    // Only downward drags move the sheet; an upward drag leaves the last offset in
                    // place.
                    if (e.TotalY > 0)
                        _form.TranslationY = e.TotalY;
                    break;
                case GestureStatus.Completed:
                    // The sheet is already dragged fully out of view, so only the fade is needed.
                    if (_form.TranslationY >= _formContainer.Height)
                    {
                        Hide(true);
                        return;
                    }

                    // With a threshold of 150, releasing at 160 slides the sheet away, while
                    // releasing at 100 springs it back to 0 over 250 ms.
                    if (_form.TranslationY > minHeight)
                    {
                        Hide(false, e);
                        return;
                    }
                    _form.TranslateTo(0, 0, 250);
                    break;
            }
        }

        public View FormControll
        {
            get => _form.Content;
            set => _form.Content = value;
        }

        public bool FormHasShadow
        {
            get => _form.HasShadow;
            set => _form.HasShadow = value;
        }

        public float FormCornerRadius
        {
            get => _form.CornerRadius;
            set => _form.CornerRadius = value;
        }

        public Thickness FormMargin
        {
            get => _form.Margin;
            set => _form.Margin = value;
        }

        public Color FormBackgroundColor
        {
            get => _form.BackgroundColor;
            set => _form.BackgroundColor = value;
        }

        private void TGs_Tapped(object sender, EventArgs e)
        {
            Hide(false, e);
        }

        private void SGs_Swiped(object sender, SwipedEventArgs e)
        {
            Hide(false, e);
        }

        public async void Show()
        {
            try
            {
                IsVisible = true;

                // Before layout the Height is not positive, so a fixed 300 offset is used instead.
                if (_formContainer.Height > 0)
                {
                    _form.TranslationY = _formContainer.Height;
                }
                else
                {
                    _form.TranslationY = 300;
                }

                Opacity = _opacity;

                await Task.WhenAll(
                    this.FadeTo(1),
                    _form.TranslateTo(0, 0, 250));
            }
            catch (Exception ex)
            {
                await CommonFunctions.SendErrorMessageAsync(null, ex);
            }
        }

        public async void Hide(bool onlyOpacity = false, EventArgs e = null)
        {
            try
            {
                // Raised before the animations run; a full-drag dismissal passes null args.
                OnHide?.Invoke(this, e);

                if (onlyOpacity)
                {
                    await this.FadeTo(_opacity);
                }
                else
                {
                    await Task.WhenAll(
                        this.FadeTo(_opacity),
                        _form.TranslateTo(0, _formContainer.Height));
                }

                // Set only after the awaited animations finish, so they stay visible while they
                // run.
                IsVisible = false;
            }
            catch (Exception ex)
            {
                await CommonFunctions.SendErrorMessageAsync(null, ex);
            }
        }
    }
}
