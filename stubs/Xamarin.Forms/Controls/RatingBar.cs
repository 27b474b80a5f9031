// Stand-in for RatingBarControl (RatingBar, the outside package's star rating view that one XAML uses): written for this app's calls; not the maker's code.
using Xamarin.Forms;

namespace RatingBarControl
{
    /// <summary>A row of five stars: a tap on the n-th sets SelectedStarValue to n; the first SelectedStarValue stars show FillStarImage, the others EmptyStarImage.</summary>
    public class RatingBar : StackLayout
    {
        const int StarCount = 5;

        public static readonly BindableProperty SelectedStarValueProperty = BindableProperty.Create(nameof(SelectedStarValue), typeof(int), typeof(RatingBar), 0, BindingMode.TwoWay,
            propertyChanged: (b, o, n) => ((RatingBar)b).UpdateStars());
        public static readonly BindableProperty StarHeightRequestProperty = BindableProperty.Create(nameof(StarHeightRequest), typeof(double), typeof(RatingBar), -1d,
            propertyChanged: (b, o, n) => ((RatingBar)b).UpdateStars());
        public static readonly BindableProperty StarWidthRequestProperty = BindableProperty.Create(nameof(StarWidthRequest), typeof(double), typeof(RatingBar), -1d,
            propertyChanged: (b, o, n) => ((RatingBar)b).UpdateStars());
        public static readonly BindableProperty EmptyStarImageProperty = BindableProperty.Create(nameof(EmptyStarImage), typeof(string), typeof(RatingBar), null,
            propertyChanged: (b, o, n) => ((RatingBar)b).UpdateStars());
        public static readonly BindableProperty FillStarImageProperty = BindableProperty.Create(nameof(FillStarImage), typeof(string), typeof(RatingBar), null,
            propertyChanged: (b, o, n) => ((RatingBar)b).UpdateStars());

        public int SelectedStarValue { get => (int)GetValue(SelectedStarValueProperty); set => SetValue(SelectedStarValueProperty, value); }
        public double StarHeightRequest { get => (double)GetValue(StarHeightRequestProperty); set => SetValue(StarHeightRequestProperty, value); }
        public double StarWidthRequest { get => (double)GetValue(StarWidthRequestProperty); set => SetValue(StarWidthRequestProperty, value); }
        public string EmptyStarImage { get => (string)GetValue(EmptyStarImageProperty); set => SetValue(EmptyStarImageProperty, value); }
        public string FillStarImage { get => (string)GetValue(FillStarImageProperty); set => SetValue(FillStarImageProperty, value); }

        public RatingBar()
        {
            Orientation = StackOrientation.Horizontal;
            for (int i = 1; i <= StarCount; i++)
            {
                int value = i;
                var tap = new TapGestureRecognizer();
                tap.Tapped += (s, e) => SelectedStarValue = value;
                var star = new Image();
                star.GestureRecognizers.Add(tap);
                Children.Add(star);
            }
            UpdateStars();
        }

        void UpdateStars()
        {
            for (int i = 0; i < Children.Count; i++)
            {
                var star = (Image)Children[i];
                var file = i < SelectedStarValue ? FillStarImage : EmptyStarImage;
                star.Source = file == null ? null : ImageSource.FromFile(file);
                star.WidthRequest = StarWidthRequest;
                star.HeightRequest = StarHeightRequest;
            }
        }
    }
}
