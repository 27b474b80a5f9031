/*
 * An Entry that carries bindable border settings for color, fill, corner radius, width and
 * padding, alongside a transparent background set in the constructor. The values are only stored
 * here; rendering them depends on whatever reads IBorderControl or these properties, which match
 * those on the picker and editor controls.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace drarotor.pawn
{
    public class ZEntry : Entry, IBorderControl
    {
        /// <summary>
        /// The BorderColor default is Color.Default, so no explicit color is stored until one is
        /// set.
        /// </summary>
        public static readonly BindableProperty BorderColorProperty =
            BindableProperty.Create("BorderColor",
                                  typeof(Color),
                                  typeof(ZEntry),
                                  defaultValue: Color.Default);

        /// <summary>
        /// The border fill defaults to white, separate from the transparent BackgroundColor.
        /// </summary>
        public static readonly BindableProperty BorderBackgroundColorProperty =
            BindableProperty.Create("BorderBackgroundColor",
                                  typeof(Color),
                                  typeof(ZEntry),
                                  defaultValue: Color.White);

        /// <summary>
        /// The double defaults are written as 0.0 because BindableProperty.Create rejects a default
        /// whose type differs from the declared one.
        /// </summary>
        public static readonly BindableProperty CornerRadiusProperty =
            BindableProperty.Create("CornerRadius",
                                  typeof(double),
                                  typeof(ZEntry),
                                  defaultValue: 0.0);

        public static readonly BindableProperty BorderWidthProperty =
            BindableProperty.Create("BorderWidth",
                                  typeof(double),
                                  typeof(ZEntry),
                                  defaultValue: 0.0);

        public static readonly BindableProperty PaddingProperty =
            BindableProperty.Create("Padding",
                                  typeof(Thickness),
                                  typeof(ZEntry),
                                  defaultValue: new Thickness(0, 0, 0, 0));

        public ZEntry()
        {
            BackgroundColor = Color.Transparent;
        }

        /// <summary>
        /// Wrappers call GetValue and SetValue, so property-changed notifications fire for bindings
        /// and styles.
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
