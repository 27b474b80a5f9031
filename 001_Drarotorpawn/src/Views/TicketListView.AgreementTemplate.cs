/*
 * Builds the item template for a list of agreements. Each item is a tappable row with a glyph
 * icon, the agreement number ("Соглашение " plus NumbS) and its date ("От " plus RDate), followed
 * by a thin separator. Tapping a row hands the bound item to ZClickControl_DownloadPdf. The file
 * also declares two private enums: outcomes of a payment-sum check, and the chosen payment method.
 */
using System;
using System.Net.Http;
using System.Net.Http.Headers;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using drarotor.pawn.Dto;
using drarotor.pawn.Extensions;
using drarotor.pawn.Helpers;
using drarotor.pawn.Types;
using drarotor.pawn.ViewModels;

namespace drarotor.pawn
{
    public partial class TicketListView : ContentView, ISlideControl, IDisposable
    {
        /// <summary>
        /// Outcomes of a payment-sum check. Ok is one member among the failure cases.
        /// </summary>
        private enum CheckPaySumResultTypeEnum
        {
            MoreThanTotal,
            LessThenPersent,
            LessMinSum,
            Ok,
            PaydFuellError,
            MoreThenMaxSummPrPay,
            CantPayFullError,
            CantPayPartError
        }

        /// <summary>
        /// The payment method the user has picked, with None when nothing is selected.
        /// </summary>
        private enum SelectedPayment
        {
            Card,
            Sbp,
            None
        }

        private DataTemplate CreateAgreementItemTemplate()
        {
            // Xamarin runs this factory once for each realized item, so every row gets its own
            // controls and its own handler subscription.
            return new DataTemplate(() =>
            {
                var root = new StackLayout
                {
                    HeightRequest = 64
                };

                var clickControl = new ZClickControl
                {
                    Padding = new Thickness(16, 0, 16, 0),
                    HorizontalOptions = LayoutOptions.Fill
                };
                Grid.SetColumn(clickControl, 2);
                Grid.SetRow(clickControl, 0);
                Grid.SetRowSpan(clickControl, 2);
                // Binding to "." makes the whole bound item the command parameter, so the click
                // handler receives the agreement object itself rather than a single property.
                clickControl.SetBinding(ZClickControl.CommandParamProperty, new Binding("."));
                clickControl.OnClick += ZClickControl_DownloadPdf;

                // Column 0 is fixed at 32 units for the icon, and column 1 takes the remaining
                // width for the two text lines.
                var grid = new Grid
                {
                    ColumnDefinitions =
                    {
                        new ColumnDefinition { Width = new GridLength(32) },
                        new ColumnDefinition { Width = GridLength.Star }
                    },
                    RowDefinitions =
                    {
                        new RowDefinition { Height = GridLength.Auto }
                    },
                    RowSpacing = 0,
                    VerticalOptions = LayoutOptions.Start
                };

                // The glyph font draws the icon from the character "T".
                var iconLabel = new Label
                {
                    FontFamily = "Glyphter",
                    Text = "T",
                    TextColor = Color.Gray,
                    HeightRequest = 40,
                    FontSize = 32
                };
                Grid.SetColumn(iconLabel, 0);
                Grid.SetRow(iconLabel, 0);
                // The row span of 2 lets the icon sit beside both the number line and the date
                // line.
                Grid.SetRowSpan(iconLabel, 2);
                grid.Children.Add(iconLabel);

                var numberSpan = new Span();
                // The number and date spans bind to the item, while their prefix spans keep fixed
                // text.
                numberSpan.SetBinding(Span.TextProperty, new Binding("NumbS"));
                var numberLabel = new Label
                {
                    VerticalOptions = LayoutOptions.Start,
                    FormattedText = new FormattedString
                    {
                        Spans =
                        {
                            new Span { Text = "Соглашение " },
                            numberSpan
                        }
                    }
                };
                Grid.SetColumn(numberLabel, 1);
                Grid.SetRow(numberLabel, 0);
                grid.Children.Add(numberLabel);

                var dateSpan = new Span();
                dateSpan.SetBinding(Span.TextProperty, new Binding("RDate"));
                var dateLabel = new Label
                {
                    VerticalOptions = LayoutOptions.Start,
                    FormattedText = new FormattedString
                    {
                        Spans =
                        {
                            new Span { Text = "От " },
                            dateSpan
                        }
                    }
                };
                Grid.SetColumn(dateLabel, 1);
                Grid.SetRow(dateLabel, 1);
                grid.Children.Add(dateLabel);

                clickControl.Content = grid;
                root.Children.Add(clickControl);

                object separateColor;
                // The view's own resources are checked first, then the application's. If neither
                // holds "_separateColor", separateColor stays null and the unboxing cast to Color
                // below throws.
                if (!Resources.TryGetValue("_separateColor", out separateColor))
                    Application.Current.Resources.TryGetValue("_separateColor", out separateColor);

                var separator = new BoxView
                {
                    BackgroundColor = (Color)separateColor,
                    HeightRequest = 1,
                    Margin = new Thickness(0, 5, 0, 5)
                };
                // The separator goes after the click area, so it is not part of the tappable
                // region.
                root.Children.Add(separator);

                return root;
            });
        }
    }
}
