// Stand-in for Xamarin.Forms (Thickness, CornerRadius, LayoutOptions, Point, Size, Rectangle, GridLength, Font, Keyboard and the enums the app uses): written for this app's calls; not the maker's code.
using System;
using System.Globalization;

namespace Xamarin.Forms
{
    public struct Thickness : IEquatable<Thickness>
    {
        public Thickness(double uniformSize) : this(uniformSize, uniformSize, uniformSize, uniformSize) { }
        public Thickness(double horizontalSize, double verticalSize) : this(horizontalSize, verticalSize, horizontalSize, verticalSize) { }
        public Thickness(double left, double top, double right, double bottom)
        {
            Left = left; Top = top; Right = right; Bottom = bottom;
        }

        public double Left { get; set; }
        public double Top { get; set; }
        public double Right { get; set; }
        public double Bottom { get; set; }
        public bool IsDefault => Left == 0 && Top == 0 && Right == 0 && Bottom == 0;

        public static implicit operator Thickness(double uniformSize) => new Thickness(uniformSize);

        public bool Equals(Thickness o) => Left == o.Left && Top == o.Top && Right == o.Right && Bottom == o.Bottom;
        public override bool Equals(object obj) => obj is Thickness t && Equals(t);
        public override int GetHashCode() => HashCode.Combine(Left, Top, Right, Bottom);
        public static bool operator ==(Thickness a, Thickness b) => a.Equals(b);
        public static bool operator !=(Thickness a, Thickness b) => !a.Equals(b);
        public override string ToString() => string.Format(CultureInfo.InvariantCulture, "{0},{1},{2},{3}", Left, Top, Right, Bottom);
    }

    public struct CornerRadius : IEquatable<CornerRadius>
    {
        public CornerRadius(double uniformRadius) : this(uniformRadius, uniformRadius, uniformRadius, uniformRadius) { }
        public CornerRadius(double topLeft, double topRight, double bottomLeft, double bottomRight)
        {
            TopLeft = topLeft; TopRight = topRight; BottomLeft = bottomLeft; BottomRight = bottomRight;
        }

        public double TopLeft { get; }
        public double TopRight { get; }
        public double BottomLeft { get; }
        public double BottomRight { get; }

        public static implicit operator CornerRadius(double uniformRadius) => new CornerRadius(uniformRadius);
        public bool Equals(CornerRadius o) => TopLeft == o.TopLeft && TopRight == o.TopRight && BottomLeft == o.BottomLeft && BottomRight == o.BottomRight;
        public override bool Equals(object obj) => obj is CornerRadius c && Equals(c);
        public override int GetHashCode() => HashCode.Combine(TopLeft, TopRight, BottomLeft, BottomRight);
        public static bool operator ==(CornerRadius a, CornerRadius b) => a.Equals(b);
        public static bool operator !=(CornerRadius a, CornerRadius b) => !a.Equals(b);
        public override string ToString() => string.Format(CultureInfo.InvariantCulture, "{0},{1},{2},{3}", TopLeft, TopRight, BottomLeft, BottomRight);
    }

    public enum LayoutAlignment
    {
        Start = 0,
        Center = 1,
        End = 2,
        Fill = 3,
    }

    public struct LayoutOptions : IEquatable<LayoutOptions>
    {
        /// <summary>
        /// This stub has no range check on alignment. Xamarin.Forms throws
        /// ArgumentOutOfRangeException in this constructor for any value outside Start to Fill (0
        /// to 3). Here a cast such as (LayoutAlignment)7 is simply stored.
        /// </summary>
        public LayoutOptions(LayoutAlignment alignment, bool expands)
        {
            Alignment = alignment;
            Expands = expands;
        }

        public LayoutAlignment Alignment { get; set; }
        public bool Expands { get; set; }

        public static readonly LayoutOptions Start = new LayoutOptions(LayoutAlignment.Start, false);
        public static readonly LayoutOptions Center = new LayoutOptions(LayoutAlignment.Center, false);
        public static readonly LayoutOptions End = new LayoutOptions(LayoutAlignment.End, false);
        public static readonly LayoutOptions Fill = new LayoutOptions(LayoutAlignment.Fill, false);
        public static readonly LayoutOptions StartAndExpand = new LayoutOptions(LayoutAlignment.Start, true);
        public static readonly LayoutOptions CenterAndExpand = new LayoutOptions(LayoutAlignment.Center, true);
        public static readonly LayoutOptions EndAndExpand = new LayoutOptions(LayoutAlignment.End, true);
        public static readonly LayoutOptions FillAndExpand = new LayoutOptions(LayoutAlignment.Fill, true);

        public bool Equals(LayoutOptions o) => Alignment == o.Alignment && Expands == o.Expands;
        public override bool Equals(object obj) => obj is LayoutOptions l && Equals(l);
        public override int GetHashCode() => (int)Alignment * 2 + (Expands ? 1 : 0);
        public static bool operator ==(LayoutOptions a, LayoutOptions b) => a.Equals(b);
        public static bool operator !=(LayoutOptions a, LayoutOptions b) => !a.Equals(b);
        public override string ToString() => Alignment + (Expands ? "AndExpand" : "");
    }

    public struct Point : IEquatable<Point>
    {
        public Point(double x, double y) { X = x; Y = y; }
        public double X { get; set; }
        public double Y { get; set; }
        public static Point Zero => new Point();
        public bool Equals(Point o) => X == o.X && Y == o.Y;
        public override bool Equals(object obj) => obj is Point p && Equals(p);
        public override int GetHashCode() => HashCode.Combine(X, Y);
        public static bool operator ==(Point a, Point b) => a.Equals(b);
        public static bool operator !=(Point a, Point b) => !a.Equals(b);
        public override string ToString() => string.Format(CultureInfo.InvariantCulture, "{0},{1}", X, Y);
    }

    public struct Size : IEquatable<Size>
    {
        /// <summary>
        /// NaN is stored as given for either side in this stub. Xamarin.Forms' Size constructor
        /// throws ArgumentException when width or height is NaN.
        /// </summary>
        public Size(double width, double height) { Width = width; Height = height; }
        public double Width { get; set; }
        public double Height { get; set; }
        public static readonly Size Zero = new Size();
        public bool Equals(Size o) => Width == o.Width && Height == o.Height;
        public override bool Equals(object obj) => obj is Size s && Equals(s);
        public override int GetHashCode() => HashCode.Combine(Width, Height);
        public static bool operator ==(Size a, Size b) => a.Equals(b);
        public static bool operator !=(Size a, Size b) => !a.Equals(b);
    }

    public struct Rectangle : IEquatable<Rectangle>
    {
        public Rectangle(double x, double y, double width, double height) { X = x; Y = y; Width = width; Height = height; }
        public Rectangle(Point loc, Size sz) : this(loc.X, loc.Y, sz.Width, sz.Height) { }
        public double X { get; set; }
        public double Y { get; set; }
        public double Width { get; set; }
        public double Height { get; set; }
        public bool Equals(Rectangle o) => X == o.X && Y == o.Y && Width == o.Width && Height == o.Height;
        public override bool Equals(object obj) => obj is Rectangle r && Equals(r);
        public override int GetHashCode() => HashCode.Combine(X, Y, Width, Height);
    }

    public enum GridUnitType
    {
        Absolute,
        Star,
        Auto,
    }

    public struct GridLength : IEquatable<GridLength>
    {
        public GridLength(double value) : this(value, GridUnitType.Absolute) { }
        public GridLength(double value, GridUnitType type)
        {
            if (value < 0 || double.IsNaN(value)) throw new ArgumentException("value is less than 0 or is not a number", nameof(value));
            Value = value;
            GridUnitType = type;
        }

        public double Value { get; }
        public GridUnitType GridUnitType { get; }

        public static GridLength Auto => new GridLength(1, GridUnitType.Auto);
        public static GridLength Star => new GridLength(1, GridUnitType.Star);

        public static implicit operator GridLength(double absoluteValue) => new GridLength(absoluteValue);

        public bool Equals(GridLength o) => Value == o.Value && GridUnitType == o.GridUnitType;
        public override bool Equals(object obj) => obj is GridLength g && Equals(g);
        public override int GetHashCode() => HashCode.Combine(Value, GridUnitType);
        public static bool operator ==(GridLength a, GridLength b) => a.Equals(b);
        public static bool operator !=(GridLength a, GridLength b) => !a.Equals(b);
        /// <summary>
        /// This stub prints the XAML-style form: "Auto" for auto, "2*" for a star length of 2 and
        /// "40" for 40 absolute. Xamarin.Forms formats the value and the unit type joined by a dot,
        /// such as "2.Star".
        /// </summary>
        public override string ToString() => GridUnitType == GridUnitType.Auto ? "Auto"
            : GridUnitType == GridUnitType.Star ? Value.ToString(CultureInfo.InvariantCulture) + "*"
            : Value.ToString(CultureInfo.InvariantCulture);
    }

    public struct Font : IEquatable<Font>
    {
        public string FontFamily { get; private set; }
        public double FontSize { get; private set; }
        public FontAttributes FontAttributes { get; private set; }
        public NamedSize NamedSize { get; private set; }
        public bool IsDefault => FontFamily == null && FontSize == 0 && FontAttributes == FontAttributes.None;

        public static Font Default => default;
        public static Font SystemFontOfSize(double size) => new Font { FontSize = size };
        public static Font SystemFontOfSize(double size, FontAttributes attributes) => new Font { FontSize = size, FontAttributes = attributes };
        /// <summary>
        /// The named size is resolved at once through Device.GetNamedSize for a Label, so FontSize
        /// is set here. Xamarin.Forms keeps only NamedSize in this case and leaves FontSize at 0.
        /// </summary>
        public static Font SystemFontOfSize(NamedSize size) => new Font { NamedSize = size, FontSize = Device.GetNamedSize(size, typeof(Label)) };

        public bool Equals(Font o) => FontFamily == o.FontFamily && FontSize == o.FontSize && FontAttributes == o.FontAttributes;
        public override bool Equals(object obj) => obj is Font f && Equals(f);
        public override int GetHashCode() => HashCode.Combine(FontFamily, FontSize, FontAttributes);
    }

    public class Keyboard
    {
        readonly string _name;
        internal Keyboard(string name) { _name = name; }

        public static Keyboard Default { get; } = new Keyboard("Default");
        public static Keyboard Plain { get; } = new Keyboard("Plain");
        public static Keyboard Text { get; } = new Keyboard("Text");
        public static Keyboard Chat { get; } = new Keyboard("Chat");
        public static Keyboard Email { get; } = new Keyboard("Email");
        public static Keyboard Numeric { get; } = new Keyboard("Numeric");
        public static Keyboard Telephone { get; } = new Keyboard("Telephone");
        public static Keyboard Url { get; } = new Keyboard("Url");

        public override string ToString() => _name;
    }

    [Flags]
    public enum FontAttributes { None = 0, Bold = 1, Italic = 2 }

    [Flags]
    public enum TextDecorations { None = 0, Underline = 1, Strikethrough = 2 }

    public enum TextAlignment { Start, Center, End }
    public enum TextType { Text, Html }
    public enum LineBreakMode { NoWrap, WordWrap, CharacterWrap, HeadTruncation, TailTruncation, MiddleTruncation }
    public enum StackOrientation { Vertical, Horizontal }
    public enum ScrollOrientation { Vertical, Horizontal, Both, Neither }
    public enum ScrollBarVisibility { Default, Always, Never }
    public enum ScrollToPosition { MakeVisible, Start, Center, End }
    public enum Aspect { AspectFit, AspectFill, Fill }
    public enum ReturnType { Default, Done, Go, Next, Search, Send }
    public enum NamedSize { Default, Micro, Small, Medium, Large, Body, Header, Title, Subtitle, Caption }
    public enum SelectionMode { None, Single, Multiple }
    public enum ListViewSelectionMode { None, Single }
    public enum ListViewCachingStrategy { RetainElement = 0, RecycleElement = 1, RecycleElementAndDataTemplate = 3 }
    public enum ItemSizingStrategy { MeasureAllItems, MeasureFirstItem }
    public enum ItemsLayoutOrientation { Vertical, Horizontal }
    public enum GestureStatus { Started = 0, Running = 1, Completed = 2, Canceled = 3 }
    public enum SwipeDirection { Right = 1, Left = 2, Up = 4, Down = 8 }
    public enum FlexDirection { Column, ColumnReverse, Row, RowReverse }
    public enum WebNavigationEvent { Back = 1, Forward = 2, NewPage = 3, Refresh = 4 }
    public enum WebNavigationResult { Success = 1, Cancel = 2, Timeout = 3, Failure = 4 }
    public enum DependencyFetchTarget { GlobalInstance, NewInstance }

    [Flags]
    public enum PresentationMode
    {
        NotAnimated = 1,
        Animated = 1 << 1,
        Modal = 1 << 2,
        ModalAnimated = Animated | Modal,
        ModalNotAnimated = NotAnimated | Modal,
    }
}
