/*
 * Builds in code the view for one notification item: a white card showing the item's Caption,
 * Message and SendDateView, framed by a thin border in the separator color. The card sits inside a
 * ZClickControl whose command parameter is the bound item itself, and clicks go to
 * ZClickControl_TappedOrClickEvent_1.
 */
using System.Collections.Generic;
using Xamarin.Forms;

namespace drarotor.pawn
{
    public partial class ActionInfoView : ContentView, ISlideControl
    {
        private object CreateNotificationItemView()
        {
            // Uses this view's own "_separateColor" resource when it has one and otherwise falls
            // back to the application-wide resource of that name.
            Color separateColor = Resources != null && Resources.TryGetValue("_separateColor", out object resource)
                ? (Color)resource
                : (Color)Application.Current.Resources["_separateColor"];

            Label captionLabel = new Label
            {
                VerticalOptions = LayoutOptions.Start,
                FontSize = Device.GetNamedSize(NamedSize.Body, typeof(Label)),
                StyleClass = new List<string> { "Bold" },
                FontAttributes = FontAttributes.None,
                MaxLines = 1,
                LineBreakMode = LineBreakMode.TailTruncation
            };
            captionLabel.SetBinding(Label.TextProperty, "Caption");

            Label messageLabel = new Label
            {
                VerticalOptions = LayoutOptions.CenterAndExpand,
                StyleClass = new List<string> { "Description" },
                MaxLines = 2,
                LineBreakMode = LineBreakMode.TailTruncation
            };
            messageLabel.SetBinding(Label.TextProperty, "Message");

            Label dateLabel = new Label
            {
                VerticalOptions = LayoutOptions.End,
                StyleClass = new List<string> { "Description" },
                HorizontalTextAlignment = TextAlignment.End,
                FontSize = 12
            };
            dateLabel.SetBinding(Label.TextProperty, "SendDateView");

            // The fixed 86-unit height keeps every card the same size. That is why the caption is
            // cut to one line and the message to two, both ending in an ellipsis.
            StackLayout stack = new StackLayout
            {
                VerticalOptions = LayoutOptions.FillAndExpand,
                Padding = new Thickness(12, 6, 12, 6),
                HeightRequest = 86
            };
            Grid.SetColumn(stack, 0);
            stack.Children.Add(captionLabel);
            stack.Children.Add(messageLabel);
            stack.Children.Add(dateLabel);

            ZClickControl clickControl = new ZClickControl
            {
                IsClippedToBounds = true,
                Padding = new Thickness(1),
                BackgroundColor = Color.White,
                Content = stack
            };
            clickControl.SetValue(Frame.CornerRadiusProperty, 4f);
            clickControl.OnClick += ZClickControl_TappedOrClickEvent_1;
            // The "." path binds CommandParam to the whole binding context, so the click handler
            // receives the notification item that was tapped.
            clickControl.SetBinding(ZClickControl.CommandParamProperty, ".");

            // The 1-unit padding leaves a one-unit strip of this frame's separator-colored
            // background around the white click control, which shows as the card's border.
            Frame innerFrame = new Frame
            {
                BackgroundColor = separateColor,
                CornerRadius = 4,
                Padding = new Thickness(1),
                Content = clickControl
            };

            // Adds 16 units of horizontal and 5 units of vertical spacing around each card.
            Frame outerFrame = new Frame
            {
                Padding = new Thickness(16, 5, 16, 5),
                Content = innerFrame
            };

            return outerFrame;
        }
    }
}
