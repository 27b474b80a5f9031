/*
 * An Editor that carries the same bindable border settings as the other bordered inputs: border
 * color, fill color, corner radius, border width and padding. It stores them and makes its own
 * background transparent, and it draws nothing itself; consumers read the values through
 * IBorderControl or these properties.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace drarotor.pawn
{
    public class ZEditor : Editor, IBorderControl
    {
        /// <summary>
        /// Defaults must match their declared types, so use 0.0 for a double and not 0, or
        /// BindableProperty.Create throws ArgumentException.
        /// </summary>
        public static readonly BindableProperty BorderColorProperty =
            BindableProperty.Create("BorderColor",
                                  typeof(Color),
                                  typeof(ZEditor),
                                  defaultValue: Color.Default);

        /// <summary>
        /// The border fill defaults to white, separate from the transparent BackgroundColor set in
        /// the constructor.
        /// </summary>
        public static readonly BindableProperty BorderBackgroundColorProperty =
            BindableProperty.Create("BorderBackgroundColor",
                                  typeof(Color),
                                  typeof(ZEditor),
                                  defaultValue: Color.White);

        public static readonly BindableProperty CornerRadiusProperty =
            BindableProperty.Create("CornerRadius",
                                  typeof(double),
                                  typeof(ZEditor),
                                  defaultValue: 0.0);

        public static readonly BindableProperty BorderWidthProperty =
            BindableProperty.Create("BorderWidth",
                                  typeof(double),
                                  typeof(ZEditor),
                                  defaultValue: 0.0);

        /// <summary>
        /// Padding defaults to zero on all four sides.
        /// </summary>
        public static readonly BindableProperty PaddingProperty =
            BindableProperty.Create("Padding",
                                  typeof(Thickness),
                                  typeof(ZEditor),
                                  defaultValue: new Thickness(0, 0, 0, 0));

        public ZEditor()
        {
            BackgroundColor = Color.Transparent;
        }

        /// <summary>
        /// All wrappers store their values through the bindable properties above, so XAML bindings
        /// and styles can drive them.
        /// </summary>
        public Color BorderColor
        {
            get => (Color)GetValue(BorderColorProperty);
            set => SetValue(BorderColorProperty, value);
        }

        public Color BorderBackgroundColor
        {
            get => (Color)GetValue(BorderBackgroundColorProperty);
            set => SetValue(BorderBackgroundColorProperty, value);
        }

        public double CornerRadius
        {
            get => (double)GetValue(CornerRadiusProperty);
            set => SetValue(CornerRadiusProperty, value);
        }
        public double BorderWidth
        {
            get => (double)GetValue(BorderWidthProperty);
            set => SetValue(BorderWidthProperty, value);
        }
        public Thickness Padding
        {
            get => (Thickness)GetValue(PaddingProperty);
            set => SetValue(PaddingProperty, value);
        }
    }
}
