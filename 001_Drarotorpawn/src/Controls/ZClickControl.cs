/*
 * A Frame that uses the community toolkit's TouchEffect for native touch feedback and turns each
 * touch command into an OnClick event.
 */
using System;
using Xamarin.CommunityToolkit.Effects;
using Xamarin.Forms;

namespace drarotor.pawn
{
    public class ZClickControl : Frame
    {
        /// <summary>
        /// Bindable object value, default null, that can be set from XAML or bindings.
        /// </summary>
        public static readonly BindableProperty CommandParamProperty =
        BindableProperty.Create("CommandParam",
                              typeof(object),
                              typeof(ZClickControl));

        public event EventHandler OnClick;

        public object CommandParam
        {
            get => (object)GetValue(CommandParamProperty);
            set => SetValue(CommandParamProperty, value);
        }
        public ZClickControl()
        {
            // Native animation must be on for the color and radius properties below to have an
            // effect.
            TouchEffect.SetNativeAnimation(this, true);

            TouchEffect.SetCommand(this, new Command(() =>
            {
                OnClick?.Invoke(this, EventArgs.Empty);
            }));
        }

        /// <summary>
        /// Reads and writes TouchEffect's attached animation color, so the value is stored on the
        /// effect and not on the Frame itself.
        /// </summary>
        public Color ClickBackgroundColor
        {
            get => TouchEffect.GetNativeAnimationColor(this);
            set => TouchEffect.SetNativeAnimationColor(this, value);
        }

        /// <summary>
        /// Backed by TouchEffect's attached native animation radius.
        /// </summary>
        public int ClickCornerRadius
        {
            get => TouchEffect.GetNativeAnimationRadius(this);
            set => TouchEffect.SetNativeAnimationRadius(this, value);
        }
    }
}
