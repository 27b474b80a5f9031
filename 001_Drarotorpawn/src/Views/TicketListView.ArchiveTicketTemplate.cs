/*
 * Builds in code the item template for the ticket list. Each item is a card with an info button
 * and profit text on the left, a loan header on the top right, and the amount, cents, a currency
 * suffix and the repayment date along the bottom right. Labels bind by property name to the item,
 * which is expected to be a TicketView. The info button hands the whole item to
 * ZClickControl_ShowInfo. Colours and styles come from FindStaticResource, which checks this
 * view's resources before the application's.
 */
using System;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Xamarin.Forms.Xaml.Diagnostics;
using drarotor.pawn.ViewModels;

namespace drarotor.pawn
{
    public partial class TicketListView : ContentView, ISlideControl, IDisposable
    {
        private DataTemplate CreateTicketTemplate()
        {
            // The factory runs for every item the list creates, so each item gets its own controls
            // and its own click subscription.
            return new DataTemplate(() =>
            {
                var infoGlyph = new ZLabel
                {
                    Text = "X",
                    FontFamily = "Glyphter",
                    FontSize = 32,
                    TextColor = (Color)FindStaticResource("_textColor")
                };

                var infoButton = new ZClickControl
                {
                    CornerRadius = 4,
                    Padding = new Thickness(1),
                    BackgroundColor = Color.White,
                    ClickBackgroundColor = Color.Transparent,
                    Content = infoGlyph
                };
                infoButton.OnClick += ZClickControl_ShowInfo;
                // Binding to "." binds the item itself, so the click handler receives the whole
                // ticket object as its command parameter.
                infoButton.SetBinding(ZClickControl.CommandParamProperty, new Binding("."));

                var profitLabel = new Label
                {
                    Margin = Device.RuntimePlatform == Device.iOS ? new Thickness(0, 5, 0, 0) : new Thickness()
                };
                profitLabel.SetBinding(Label.TextProperty, nameof(TicketView.ProfitView));

                var leftColumn = new StackLayout
                {
                    VerticalOptions = LayoutOptions.Center,
                    Padding = new Thickness(0, 0, 0, 0),
                    Spacing = 0
                };
                Grid.SetColumn(leftColumn, 0);
                // Spanning both rows centres the button and profit text vertically across the full
                // card height, inside the fixed 52-unit column.
                Grid.SetRowSpan(leftColumn, 2);
                leftColumn.Children.Add(infoButton);
                leftColumn.Children.Add(profitLabel);

                var headerLabel = new Label
                {
                    Padding = new Thickness(0, 0, 10, 0),
                    StyleClass = new[] { "data" },
                    VerticalTextAlignment = TextAlignment.Center
                };
                // No row is set here, so the header stays in row 0 above the amount row.
                Grid.SetColumn(headerLabel, 1);
                headerLabel.SetBinding(Label.TextProperty, nameof(TicketView.LoanHeaderView));

                var amountLabel = new Label
                {
                    Style = (Style)FindStaticResource("h3"),
                    VerticalOptions = LayoutOptions.End
                };
                amountLabel.SetBinding(Label.TextProperty, nameof(TicketView.LoanreqView));

                var centLabel = new Label
                {
                    Style = (Style)FindStaticResource("h3Cent"),
                    VerticalOptions = LayoutOptions.End
                };
                centLabel.SetBinding(Label.TextProperty, nameof(TicketView.LoanreqViewCent));

                var currencyLabel = new Label
                {
                    Text = " ₽ / ",
                    Style = (Style)FindStaticResource("h3"),
                    VerticalOptions = LayoutOptions.End
                };

                var dateLabel = new Label
                {
                    StyleClass = new[] { "data" },
                    VerticalOptions = LayoutOptions.End
                };
                dateLabel.SetBinding(Label.TextProperty, nameof(TicketView.RepaymDate));

                var amountRow = new StackLayout
                {
                    Spacing = 0,
                    Orientation = StackOrientation.Horizontal,
                    Padding = new Thickness(0, 2, 0, 4)
                };
                // Row 1 of column 1 puts the amount, cents, currency and date in one horizontal
                // line under the header.
                Grid.SetRow(amountRow, 1);
                Grid.SetColumn(amountRow, 1);
                amountRow.Children.Add(amountLabel);
                amountRow.Children.Add(centLabel);
                amountRow.Children.Add(currencyLabel);
                amountRow.Children.Add(dateLabel);

                // With HeightRequest 68 and 6 units of padding top and bottom, the two equal star
                // rows get 28 units each. Column 0 is fixed at 52 and column 1 takes the remaining
                // width.
                var grid = new Grid
                {
                    RowDefinitions =
                    {
                        new RowDefinition { Height = GridLength.Star },
                        new RowDefinition { Height = GridLength.Star }
                    },
                    ColumnDefinitions =
                    {
                        new ColumnDefinition { Width = new GridLength(52) },
                        new ColumnDefinition { Width = GridLength.Star }
                    },
                    HeightRequest = 68,
                    ColumnSpacing = 0,
                    RowSpacing = 0,
                    Padding = new Thickness(12, 6, 12, 6)
                };
                grid.Children.Add(leftColumn);
                grid.Children.Add(headerLabel);
                grid.Children.Add(amountRow);

                // The white card sits inside a frame filled with the separator colour and padded
                // by 1 unit, so that colour shows as a 1-unit outline around the card. The
                // outermost frame adds 16 units at the sides and 5 above and below each item.
                var card = new Frame
                {
                    IsClippedToBounds = true,
                    Padding = new Thickness(1),
                    BackgroundColor = Color.White,
                    CornerRadius = 4,
                    Content = grid
                };

                var border = new Frame
                {
                    BackgroundColor = (Color)FindStaticResource("_separateColor"),
                    CornerRadius = 4,
                    Padding = new Thickness(1),
                    Content = card
                };

                return new Frame
                {
                    Padding = new Thickness(16, 5, 16, 5),
                    Content = border
                };
            });
        }

        private object FindStaticResource(string key)
        {
            // The Resources null check comes first, and looking here before the application means
            // a key defined on this view overrides an application-wide key of the same name.
            if (Resources != null && Resources.TryGetValue(key, out var value))
                return value;
            if (Application.Current?.Resources != null && Application.Current.Resources.TryGetValue(key, out value))
                return value;
            // A null here is fine for the Style casts but makes the Color casts throw.
            return null;
        }
    }
}
