// Stand-in for RatingBarControl (RatingBar, a third-party star rating view used by one XAML): written for this app's calls; not the maker's code.
using System.Windows.Input;
using Xamarin.Forms;

namespace RatingBarControl
{
    /// <summary>A row of stars; SelectedStarValue is the chosen count (the host sets it).</summary>
    public class RatingBar : StackLayout
    {
        public static readonly BindableProperty SelectedStarValueProperty = BindableProperty.Create(nameof(SelectedStarValue), typeof(int), typeof(RatingBar), 0, BindingMode.TwoWay,
            coerceValue: (b, v) => (int)v < 0 ? 0 : (int)v > ((RatingBar)b).MaxStars ? ((RatingBar)b).MaxStars : v);
        public static readonly BindableProperty MaxStarsProperty = BindableProperty.Create(nameof(MaxStars), typeof(int), typeof(RatingBar), 5);
        public static readonly BindableProperty StarHeightRequestProperty = BindableProperty.Create(nameof(StarHeightRequest), typeof(double), typeof(RatingBar), 30d);
        public static readonly BindableProperty StarWidthRequestProperty = BindableProperty.Create(nameof(StarWidthRequest), typeof(double), typeof(RatingBar), 30d);
        public static readonly BindableProperty EmptyStarImageProperty = BindableProperty.Create(nameof(EmptyStarImage), typeof(string), typeof(RatingBar), null);
        public static readonly BindableProperty FillStarImageProperty = BindableProperty.Create(nameof(FillStarImage), typeof(string), typeof(RatingBar), null);
        public static readonly BindableProperty CommandProperty = BindableProperty.Create(nameof(Command), typeof(ICommand), typeof(RatingBar), null);

        public int SelectedStarValue { get => (int)GetValue(SelectedStarValueProperty); set => SetValue(SelectedStarValueProperty, value); }
        public int MaxStars { get => (int)GetValue(MaxStarsProperty); set => SetValue(MaxStarsProperty, value); }
        public double StarHeightRequest { get => (double)GetValue(StarHeightRequestProperty); set => SetValue(StarHeightRequestProperty, value); }
        public double StarWidthRequest { get => (double)GetValue(StarWidthRequestProperty); set => SetValue(StarWidthRequestProperty, value); }
        public string EmptyStarImage { get => (string)GetValue(EmptyStarImageProperty); set => SetValue(EmptyStarImageProperty, value); }
        public string FillStarImage { get => (string)GetValue(FillStarImageProperty); set => SetValue(FillStarImageProperty, value); }
        public ICommand Command { get => (ICommand)GetValue(CommandProperty); set => SetValue(CommandProperty, value); }
    }
}
