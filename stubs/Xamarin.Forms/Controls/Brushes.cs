// Stand-in for Xamarin.Forms (Brush, SolidColorBrush, GradientBrush, LinearGradientBrush, GradientStop) and Xamarin.Forms.Shapes (Shape, Line): stored, never drawn; written for this app's calls; not the maker's code.
using System.Collections.Generic;

namespace Xamarin.Forms
{
    /// <summary>
    /// Brushes, gradient stops and shapes keep their colours, points and stroke values only as
    /// bindable properties; nothing here draws them, unlike Xamarin.Forms, which renders them on
    /// the native view.
    /// </summary>
    public abstract class Brush : Element
    {
        public virtual bool IsEmpty => false;
        public static Brush Default => new SolidColorBrush(Color.Default);
        public static implicit operator Brush(Color color) => new SolidColorBrush(color);
    }

    public class SolidColorBrush : Brush
    {
        public static readonly BindableProperty ColorProperty = BindableProperty.Create(nameof(Color), typeof(Color), typeof(SolidColorBrush), Color.Default);

        public SolidColorBrush() { }
        public SolidColorBrush(Color color) => Color = color;

        public Color Color { get => (Color)GetValue(ColorProperty); set => SetValue(ColorProperty, value); }
        public override bool IsEmpty => Color.IsDefault;
        public override string ToString() => Color.ToString();
    }

    [ContentProperty(nameof(GradientStops))]
    public abstract class GradientBrush : Brush
    {
        /// <summary>
        /// A plain list that is not a bindable property: adding or removing stops raises no change
        /// notification, unlike Xamarin.Forms, whose GradientStops is a bindable
        /// GradientStopCollection.
        /// </summary>
        public IList<GradientStop> GradientStops { get; } = new List<GradientStop>();
    }

    public class LinearGradientBrush : GradientBrush
    {
        public static readonly BindableProperty StartPointProperty = BindableProperty.Create(nameof(StartPoint), typeof(Point), typeof(LinearGradientBrush), new Point(0, 0));
        public static readonly BindableProperty EndPointProperty = BindableProperty.Create(nameof(EndPoint), typeof(Point), typeof(LinearGradientBrush), new Point(1, 1));

        public Point StartPoint { get => (Point)GetValue(StartPointProperty); set => SetValue(StartPointProperty, value); }
        public Point EndPoint { get => (Point)GetValue(EndPointProperty); set => SetValue(EndPointProperty, value); }
    }

    public sealed class GradientStop : Element
    {
        public static readonly BindableProperty ColorProperty = BindableProperty.Create(nameof(Color), typeof(Color), typeof(GradientStop), Color.Default);
        public static readonly BindableProperty OffsetProperty = BindableProperty.Create(nameof(Offset), typeof(float), typeof(GradientStop), 0f);

        public GradientStop() { }
        public GradientStop(Color color, float offset) { Color = color; Offset = offset; }

        public Color Color { get => (Color)GetValue(ColorProperty); set => SetValue(ColorProperty, value); }
        public float Offset { get => (float)GetValue(OffsetProperty); set => SetValue(OffsetProperty, value); }
    }
}

namespace Xamarin.Forms.Shapes
{
    public abstract class Shape : View
    {
        public static readonly BindableProperty FillProperty = BindableProperty.Create(nameof(Fill), typeof(Brush), typeof(Shape), null);
        public static readonly BindableProperty StrokeProperty = BindableProperty.Create(nameof(Stroke), typeof(Brush), typeof(Shape), null);
        public static readonly BindableProperty StrokeThicknessProperty = BindableProperty.Create(nameof(StrokeThickness), typeof(double), typeof(Shape), 1d);

        public Brush Fill { get => (Brush)GetValue(FillProperty); set => SetValue(FillProperty, value); }
        public Brush Stroke { get => (Brush)GetValue(StrokeProperty); set => SetValue(StrokeProperty, value); }
        public double StrokeThickness { get => (double)GetValue(StrokeThicknessProperty); set => SetValue(StrokeThicknessProperty, value); }
    }

    public sealed class Line : Shape
    {
        public static readonly BindableProperty X1Property = BindableProperty.Create(nameof(X1), typeof(double), typeof(Line), 0d);
        public static readonly BindableProperty Y1Property = BindableProperty.Create(nameof(Y1), typeof(double), typeof(Line), 0d);
        public static readonly BindableProperty X2Property = BindableProperty.Create(nameof(X2), typeof(double), typeof(Line), 0d);
        public static readonly BindableProperty Y2Property = BindableProperty.Create(nameof(Y2), typeof(double), typeof(Line), 0d);

        public double X1 { get => (double)GetValue(X1Property); set => SetValue(X1Property, value); }
        public double Y1 { get => (double)GetValue(Y1Property); set => SetValue(Y1Property, value); }
        public double X2 { get => (double)GetValue(X2Property); set => SetValue(X2Property, value); }
        public double Y2 { get => (double)GetValue(Y2Property); set => SetValue(Y2Property, value); }
    }
}
