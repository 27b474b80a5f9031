/*
 * Builds in code the card that shows one action item: a picture on the left and name, comment and
 * date text on the right, all bound to properties of whatever item becomes the card's
 * BindingContext. A tap on the card's click control goes to ZClickControl_TappedOrClickEvent, with
 * the bound item itself as the parameter. FindStaticResource looks up styling values, first in
 * this view's resources and then in the application's.
 */
namespace drarotor.pawn
{
    using System.Collections.Generic;
    using Rg.Plugins.Popup;
    using Rg.Plugins.Popup.Extensions;
    using Rg.Plugins.Popup.Services;
    using Xamarin.CommunityToolkit.Helpers;
    using Xamarin.Essentials;
    using Xamarin.Forms;
    using Xamarin.Forms.Maps;
    using Xamarin.Forms.Xaml;
    using drarotor.pawn.ViewModels;

    public partial class ActionInfoView : ContentView, ISlideControl
    {
        /// <summary>
        /// The view's own dictionary is searched before the application's, so a local key shadows
        /// an application-wide one; null comes back when neither has the key or no application
        /// exists.
        /// </summary>
        private object FindStaticResource(string key)
        {
            if (Resources != null && Resources.TryGetValue(key, out var value))
                return value;
            if (Application.Current != null && Application.Current.Resources.TryGetValue(key, out value))
                return value;
            return null;
        }

        /// <summary>
        /// A new view tree is built on each call, and its bindings resolve against the
        /// BindingContext it is later given.
        /// </summary>
        private View CreateActionItemView()
        {
            var outerFrame = new Frame
            {
                Padding = new Thickness(16, 5, 16, 5)
            };

            var separatorFrame = new Frame
            {
                CornerRadius = 4,
                Padding = new Thickness(1)
            };
            // The pattern match skips a missing or non-Color resource and leaves the default
            // background; with Padding 1, the colour shows as a one-unit border around the click
            // control.
            if (FindStaticResource("_separateColor") is Color separateColor)
                separatorFrame.BackgroundColor = separateColor;

            var clickControl = new ZClickControl();
            // The "." path binds the whole context item, not one of its properties, so the click
            // handler receives the item itself.
            clickControl.SetBinding(ZClickControl.CommandParamProperty, new Binding("."));
            clickControl.OnClick += ZClickControl_TappedOrClickEvent;
            clickControl.SetValue(Layout.IsClippedToBoundsProperty, true);
            // The float literal matters because Frame.CornerRadiusProperty holds a float, and a
            // boxed int would not match its type; radius 4 matches the separator frame's corners.
            clickControl.SetValue(Frame.CornerRadiusProperty, 4f);
            clickControl.SetValue(Layout.PaddingProperty, new Thickness(1));
            clickControl.SetValue(VisualElement.BackgroundColorProperty, Color.White);

            // Height 96 less 6 + 6 padding leaves 84 units, split evenly by the two star rows;
            // column 0 is fixed at 100 for the picture and column 1 takes the rest.
            var grid = new Grid
            {
                RowDefinitions =
                {
                    new RowDefinition { Height = GridLength.Star },
                    new RowDefinition { Height = GridLength.Star }
                },
                ColumnDefinitions =
                {
                    new ColumnDefinition { Width = new GridLength(100) },
                    new ColumnDefinition { Width = GridLength.Star }
                },
                HeightRequest = 96,
                ColumnSpacing = 10,
                Padding = new Thickness(12, 6, 12, 6)
            };

            var picture = new Image
            {
                Aspect = Aspect.AspectFill
            };
            picture.SetBinding(Image.SourceProperty, new Binding("ImgView"));

            var pictureFrame = new Frame
            {
                CornerRadius = 10,
                Content = picture
            };
            // When IsPic is false the picture is hidden, but column 0 still reserves its 100
            // units, so the text keeps the same place.
            pictureFrame.SetBinding(VisualElement.IsVisibleProperty, new Binding("IsPic"));
            Grid.SetColumn(pictureFrame, 0);
            Grid.SetRow(pictureFrame, 0);
            Grid.SetRowSpan(pictureFrame, 2);
            grid.Children.Add(pictureFrame);

            var textStack = new StackLayout
            {
                Spacing = 0,
                VerticalOptions = LayoutOptions.FillAndExpand
            };
            Grid.SetColumn(textStack, 1);
            Grid.SetRow(textStack, 0);
            Grid.SetRowSpan(textStack, 2);

            var nameLabel = new Label
            {
                VerticalOptions = LayoutOptions.Start,
                FontSize = Device.GetNamedSize(NamedSize.Body, typeof(Label)),
                StyleClass = new List<string> { "Bold" },
                FontAttributes = FontAttributes.None,
                MaxLines = 2,
                LineBreakMode = LineBreakMode.TailTruncation
            };
            nameLabel.SetBinding(Label.TextProperty, new Binding("Name"));
            textStack.Children.Add(nameLabel);

            // CenterAndExpand gives the comment the stack's spare height, which keeps the name at
            // the top and pushes the date to the bottom.
            var commentLabel = new Label
            {
                VerticalOptions = LayoutOptions.CenterAndExpand,
                StyleClass = new List<string> { "Description" },
                MaxLines = 2,
                LineBreakMode = LineBreakMode.TailTruncation
            };
            commentLabel.SetBinding(Label.TextProperty, new Binding("Comment"));
            textStack.Children.Add(commentLabel);

            var dateLabel = new Label
            {
                VerticalOptions = LayoutOptions.End,
                StyleClass = new List<string> { "Description" },
                HorizontalTextAlignment = TextAlignment.End,
                FontSize = 12
            };
            dateLabel.SetBinding(Label.TextProperty, new Binding("DateView"));
            textStack.Children.Add(dateLabel);

            grid.Children.Add(textStack);

            // The nesting runs outerFrame, then separatorFrame, then clickControl, then grid; only
            // outerFrame is returned.
            clickControl.SetValue(ContentView.ContentProperty, grid);
            separatorFrame.Content = clickControl;
            outerFrame.Content = separatorFrame;
            return outerFrame;
        }
    }
}
