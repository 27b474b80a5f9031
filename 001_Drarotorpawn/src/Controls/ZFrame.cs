/*
 * A Frame with extra bindable shadow settings: a color, three float offsets named DistanceX,
 * DistanceY and DistanceZ, and a radius. The class only stores these values, defaulting to
 * Color.Default and 0f. It applies none of them itself, so anything that renders the shadow must
 * read them from these bindable properties.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace drarotor.pawn
{
    public class ZFrame : Frame
    {
        public static readonly BindableProperty ShadowColorProperty =
            BindableProperty.Create("ShadowColor",
                                  typeof(Color),
                                  typeof(ZFrame),
                                  defaultValue: Color.Default);
        /// <summary>
        /// Defaults are written as 0f because the declared type is float; a double literal such as
        /// 0.0 would fail the default-value type check in BindableProperty.Create.
        /// </summary>
        public static readonly BindableProperty DistanceXProperty =
            BindableProperty.Create("DistanceX",
                                  typeof(float),
                                  typeof(ZFrame),
                                  defaultValue: 0f);

        public static readonly BindableProperty DistanceYProperty =
            BindableProperty.Create("DistanceY",
                                  typeof(float),
                                  typeof(ZFrame),
                                  defaultValue: 0f);

        public static readonly BindableProperty DistanceZProperty =
            BindableProperty.Create("DistanceZ",
                                  typeof(float),
                                  typeof(ZFrame),
                                  defaultValue: 0f);

        public static readonly BindableProperty ShadowRadiusProperty =
            BindableProperty.Create("ShadowRadius",
                                  typeof(float),
                                  typeof(ZFrame),
                                  defaultValue: 0f);

        /// <summary>
        /// Each wrapper goes through GetValue and SetValue, so bindings, styles and change
        /// notifications see every update.
        /// </summary>
        public Color ShadowColor
        {
            get => (Color)GetValue(ShadowColorProperty);
            set => SetValue(ShadowColorProperty, value);
        }

        public float DistanceX
        {
            get => (float)GetValue(DistanceXProperty);
            set => SetValue(DistanceXProperty, value);
        }

        public float DistanceY
        {
            get => (float)GetValue(DistanceYProperty);
            set => SetValue(DistanceYProperty, value);
        }

        public float DistanceZ
        {
            get => (float)GetValue(DistanceZProperty);
            set => SetValue(DistanceZProperty, value);
        }

        public float ShadowRadius
        {
            get => (float)GetValue(ShadowRadiusProperty);
            set => SetValue(ShadowRadiusProperty, value);
        }
    }
}
