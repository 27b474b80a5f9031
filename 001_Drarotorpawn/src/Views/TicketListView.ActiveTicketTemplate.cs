/*
 * Builds in code the visual tree for one active-ticket row in the ticket list. An outer padded
 * frame holds a one-unit coloured border frame around a white rounded card, and the card holds a
 * three-column, two-row grid. The left column carries an info button and a profit text, and the
 * middle column a header text. The right column carries a pay button shown only when the item
 * needs paying, and the second row carries balance and profit amounts split into whole and cent
 * parts. Texts, the pay button's visibility and the profit colour are bound to the row's item, and
 * button clicks go to handlers on the owning TicketListView held in root.
 */
using System;
using System.Collections.Generic;
using Xamarin.Forms;

namespace drarotor.pawn
{
    public partial class TicketListView : ContentView, ISlideControl, IDisposable
    {
        private sealed partial class ActiveTicketTemplate
        {
            /// <summary>
            /// Owning list view whose click handlers are attached to each row's buttons;
            /// LoadDataTemplate dereferences it, so it must be set first or the call throws a
            /// NullReferenceException.
            /// </summary>
            internal TicketListView root;

            /// <summary>
            /// Each call builds a new, unshared set of controls and returns the outermost frame
            /// typed as object.
            /// </summary>
            internal object LoadDataTemplate()
            {
                Frame itemFrame = new Frame();
                Frame border = new Frame();
                Frame card = new Frame();
                Grid grid = new Grid();
                StackLayout leftColumn = new StackLayout();
                ZClickControl infoButton = new ZClickControl();
                ZLabel infoGlyph = new ZLabel();
                Label profitLabel = new Label();
                Label headerLabel = new Label();
                StackLayout rightColumn = new StackLayout();
                ZClickControl payButton = new ZClickControl();
                ZLabel payGlyph = new ZLabel();
                StackLayout amountRow = new StackLayout();
                Label balanceLoanLabel = new Label();
                Label balanceLoanCentLabel = new Label();
                Label balanceLoanCurrencyLabel = new Label();
                Label profitAmLabel = new Label();
                Label profitAmCentLabel = new Label();
                Label profitAmCurrencyLabel = new Label();

                itemFrame.Padding = new Thickness(16.0, 5.0, 16.0, 5.0);

                // The border frame's background shows through its 1-unit padding around the white
                // card, drawing a thin outline in the _separateColor resource; both frames use
                // radius 4 so their corners line up.
                border.SetDynamicResource(VisualElement.BackgroundColorProperty, "_separateColor");
                border.CornerRadius = 4f;
                border.Padding = new Thickness(1.0);

                // Clipping keeps the grid's content inside the card's rounded corners.
                card.IsClippedToBounds = true;
                card.Padding = new Thickness(1.0);
                card.BackgroundColor = Color.White;
                card.CornerRadius = 4f;

                // With HeightRequest 68 and 6 units of top and bottom padding, 56 units remain, so
                // the two star rows get 28 each; the middle column gets whatever width is left
                // after the two 52-unit side columns and 24 units of horizontal padding.
                grid.RowDefinitions = new RowDefinitionCollection
                {
                    new RowDefinition { Height = GridLength.Star },
                    new RowDefinition { Height = GridLength.Star }
                };
                grid.HeightRequest = 68.0;
                grid.ColumnDefinitions = new ColumnDefinitionCollection
                {
                    new ColumnDefinition { Width = new GridLength(52.0) },
                    new ColumnDefinition { Width = GridLength.Star },
                    new ColumnDefinition { Width = new GridLength(52.0) }
                };
                grid.ColumnSpacing = 0.0;
                grid.RowSpacing = 0.0;
                grid.Padding = new Thickness(12.0, 6.0, 12.0, 6.0);

                // The left column spans both rows and is centred vertically, so the info button
                // and profit text sit in the middle of the card's height.
                Grid.SetColumn(leftColumn, 0);
                Grid.SetRowSpan(leftColumn, 2);
                leftColumn.VerticalOptions = LayoutOptions.Center;
                leftColumn.Padding = new Thickness(0.0, 0.0, 0.0, 0.0);
                leftColumn.Spacing = 0.0;

                // The handler is read from root at this point, which is why root must already be
                // set; CommandParam is bound to the row's whole binding context rather than to one
                // of its properties.
                infoButton.OnClick += root.ZClickControl_ShowInfo;
                infoButton.SetBinding(ZClickControl.CommandParamProperty, ".");
                infoButton.CornerRadius = 4f;
                infoButton.Padding = new Thickness(1.0);
                infoButton.BackgroundColor = Color.White;
                infoButton.ClickBackgroundColor = Color.Transparent;
                infoGlyph.Text = "X";
                infoGlyph.FontFamily = "Glyphter";
                infoGlyph.FontSize = 32.0;
                infoGlyph.SetDynamicResource(Label.TextColorProperty, "_textColor");
                infoButton.Content = infoGlyph;
                leftColumn.Children.Add(infoButton);

                profitLabel.SetBinding(Label.TextProperty, "ProfitView");
                // On iOS the profit text gets 5 units of top margin; other platforms get none.
                profitLabel.Margin = Device.RuntimePlatform == Device.iOS ? new Thickness(0.0, 5.0, 0.0, 0.0) : new Thickness(0.0);
                leftColumn.Children.Add(profitLabel);
                grid.Children.Add(leftColumn);

                Grid.SetColumn(headerLabel, 1);
                headerLabel.Padding = new Thickness(0.0, 0.0, 10.0, 0.0);
                headerLabel.StyleClass = new List<string>(1) { "data" };
                headerLabel.SetBinding(Label.TextProperty, "LoanHeaderView");
                headerLabel.VerticalOptions = LayoutOptions.Center;
                grid.Children.Add(headerLabel);

                // The right column also spans both rows but is anchored to the top and right with
                // 4 units of top padding, so the pay button sits in the upper corner.
                Grid.SetColumn(rightColumn, 2);
                Grid.SetRowSpan(rightColumn, 2);
                rightColumn.VerticalOptions = LayoutOptions.Start;
                rightColumn.HorizontalOptions = LayoutOptions.End;
                rightColumn.Padding = new Thickness(0.0, 4.0, 0.0, 0.0);
                rightColumn.Spacing = 0.0;

                payButton.OnClick += root.ZClickControl_PayShow;
                payButton.SetBinding(ZClickControl.CommandParamProperty, ".");
                payButton.IsClippedToBounds = true;
                payButton.CornerRadius = 4f;
                payButton.Padding = new Thickness(1.0);
                payButton.BackgroundColor = Color.White;
                // The pay button is visible only while the item's NeedPay is true, leaving the
                // right column empty otherwise.
                payButton.SetBinding(VisualElement.IsVisibleProperty, "NeedPay");
                payButton.ClickBackgroundColor = Color.Transparent;
                payGlyph.Text = "Y";
                payGlyph.FontFamily = "Glyphter";
                payGlyph.FontSize = 32.0;
                payGlyph.SetDynamicResource(Label.TextColorProperty, "_textColor");
                payButton.Content = payGlyph;
                rightColumn.Children.Add(payButton);
                grid.Children.Add(rightColumn);

                // The amount row sits in row 1, starts at the middle column and spans into the
                // right column, so it shares space with the right column's area; Start keeps it
                // left-aligned.
                amountRow.Spacing = 0.0;
                Grid.SetColumnSpan(amountRow, 2);
                amountRow.Orientation = StackOrientation.Horizontal;
                Grid.SetRow(amountRow, 1);
                Grid.SetColumn(amountRow, 1);
                amountRow.Padding = new Thickness(0.0, 2.0, 0.0, 4.0);
                amountRow.HorizontalOptions = LayoutOptions.Start;

                // Each amount is shown as a whole part styled h3 followed by a cent part styled
                // h3Cent, all bottom-aligned so the differently styled parts line up along their
                // lower edge.
                balanceLoanLabel.SetBinding(Label.TextProperty, "BalanceLoanView");
                balanceLoanLabel.SetDynamicResource(VisualElement.StyleProperty, "h3");
                balanceLoanLabel.VerticalOptions = LayoutOptions.End;
                amountRow.Children.Add(balanceLoanLabel);

                balanceLoanCentLabel.SetBinding(Label.TextProperty, "BalanceLoanViewCent");
                balanceLoanCentLabel.SetDynamicResource(VisualElement.StyleProperty, "h3Cent");
                balanceLoanCentLabel.VerticalOptions = LayoutOptions.End;
                amountRow.Children.Add(balanceLoanCentLabel);

                // Fixed separator text: a ruble sign and a slash between the balance amount and
                // the profit amount.
                balanceLoanCurrencyLabel.Text = " ₽ / ";
                balanceLoanCurrencyLabel.SetDynamicResource(VisualElement.StyleProperty, "h3");
                balanceLoanCurrencyLabel.VerticalOptions = LayoutOptions.End;
                amountRow.Children.Add(balanceLoanCurrencyLabel);

                profitAmLabel.SetBinding(Label.TextProperty, "ProfitAmView");
                profitAmLabel.SetDynamicResource(VisualElement.StyleProperty, "h3");
                profitAmLabel.VerticalOptions = LayoutOptions.End;
                // The profit amount, its cents and its ruble sign take their colour from the
                // item's ActiveColor, while the balance parts keep the colour their style gives
                // them.
                profitAmLabel.SetBinding(Label.TextColorProperty, "ActiveColor");
                amountRow.Children.Add(profitAmLabel);

                profitAmCentLabel.SetBinding(Label.TextProperty, "ProfitAmViewCent");
                profitAmCentLabel.SetDynamicResource(VisualElement.StyleProperty, "h3Cent");
                profitAmCentLabel.VerticalOptions = LayoutOptions.End;
                profitAmCentLabel.SetBinding(Label.TextColorProperty, "ActiveColor");
                amountRow.Children.Add(profitAmCentLabel);

                profitAmCurrencyLabel.Text = " ₽";
                profitAmCurrencyLabel.SetDynamicResource(VisualElement.StyleProperty, "h3");
                profitAmCurrencyLabel.VerticalOptions = LayoutOptions.End;
                profitAmCurrencyLabel.SetBinding(Label.TextColorProperty, "ActiveColor");
                amountRow.Children.Add(profitAmCurrencyLabel);

                // Nesting runs grid into card, card into border, and border into itemFrame; only
                // the outermost frame is returned.
                grid.Children.Add(amountRow);
                card.Content = grid;
                border.Content = card;
                itemFrame.Content = border;
                return itemFrame;
            }
        }
    }
}
