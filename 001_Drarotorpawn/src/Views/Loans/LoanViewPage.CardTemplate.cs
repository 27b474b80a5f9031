/*
 * Builds the visual template for one card item on the loan page in code, and loads the page's XAML
 * and named fields. LoadCardTemplate nests a header row (check box and account), a bank label and
 * a brand image in a three-row grid inside a tinted frame, layered over a red rounded box. The
 * card's data comes from bindings on the item's BindingContext. Tapping the frame sends the whole
 * item to the page view model's SelectCard command, which is reached through LoanView.
 * FindConverter looks in the page's resources before the application's.
 */
using Rg.Plugins.Popup.Pages;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace drarotor.pawn
{
    public partial class LoanViewPage : ContentPage
    {
        private void __InitComponentRuntime()
        {
            this.LoadFromXaml(typeof(LoanViewPage));
            // LoadCardTemplate uses LoanView as the tap binding's source, so this field should be
            // assigned before any card is built.
            this.LoanView = (global::Xamarin.Forms.ContentPage)this.FindByName("LoanView");
            this._nextButton = (ZTextButtonControl)this.FindByName("_nextButton");
        }

        private object LoadCardTemplate()
        {
            var tap = new TapGestureRecognizer();
            // The card's own BindingContext is the item, so the path goes through the page's
            // BindingContext to reach the view model's command.
            tap.SetBinding(TapGestureRecognizer.CommandProperty, new Binding("BindingContext.SelectCard", source: LoanView));
            // Binding "." passes the item itself as the command parameter.
            tap.SetBinding(TapGestureRecognizer.CommandParameterProperty, new Binding("."));

            // The check box is disabled and input-transparent, so taps reach the frame. It only
            // shows IsSelect one-way and never writes back.
            var checkBox = new CheckBox
            {
                IsEnabled = false,
                InputTransparent = true
            };
            Grid.SetColumn(checkBox, 0);
            checkBox.SetBinding(CheckBox.IsCheckedProperty, new Binding("IsSelect", BindingMode.OneWay));

            var accountLabel = new Label
            {
                FontFamily = "Montserrat-Bold",
                Margin = new Thickness(0, 2, 0, 0)
            };
            Grid.SetColumn(accountLabel, 1);
            accountLabel.SetBinding(Label.TextProperty, new Binding("Account"));

            var headerGrid = new Grid
            {
                ColumnDefinitions = (ColumnDefinitionCollection)new ColumnDefinitionCollectionTypeConverter().ConvertFromInvariantString("Auto,*"),
                ColumnSpacing = 0,
                Margin = new Thickness(5, 5, 0, 0)
            };
            headerGrid.Children.Add(checkBox);
            // No column is set, so this BoxView shares column 0 with the check box.
            headerGrid.Children.Add(new BoxView { Color = Color.Transparent });
            headerGrid.Children.Add(accountLabel);

            var bankLabel = new Label
            {
                LineBreakMode = LineBreakMode.TailTruncation,
                HorizontalOptions = LayoutOptions.End,
                VerticalOptions = LayoutOptions.End,
                Margin = new Thickness(45, 0, 5, 5),
                FontSize = 10,
                TextColor = Color.Gray
            };
            // Row 2 is the last 30-unit row. The left margin of 45 keeps the label clear of the
            // header's check-box area.
            Grid.SetColumnSpan(bankLabel, 2);
            Grid.SetRow(bankLabel, 2);
            bankLabel.SetBinding(Label.TextProperty, new Binding("Bank"));

            var brandImage = new Image
            {
                HorizontalOptions = LayoutOptions.End,
                WidthRequest = 60,
                Margin = new Thickness(0, 0, 5, 0)
            };
            Grid.SetColumn(brandImage, 1);
            Grid.SetRow(brandImage, 1);
            brandImage.SetBinding(Image.SourceProperty, new Binding("Brand", converter: FindConverter("ImagePathConverter")));

            var cardGrid = new Grid();
            // The star weights split the width 60/40: on a 300-wide card, column 0 gets 180 and
            // column 1 gets 120.
            cardGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(0.6, GridUnitType.Star) });
            cardGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(0.4, GridUnitType.Star) });
            cardGrid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(30) });
            cardGrid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(40) });
            cardGrid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(30) });
            // The header grid has no row or column set, so it sits in row 0, column 0 only.
            cardGrid.Children.Add(headerGrid);
            cardGrid.Children.Add(bankLabel);
            cardGrid.Children.Add(brandImage);

            var frame = new Frame
            {
                BackgroundColor = Color.FromHex("#F5BDBD"),
                Margin = new Thickness(1),
                CornerRadius = 4,
                Padding = new Thickness(0),
                Content = cardGrid
            };
            frame.GestureRecognizers.Add(tap);

            var rootGrid = new Grid
            {
                Margin = new Thickness(15, 8, 15, 0)
            };
            // It is added before the frame, so it draws underneath. The frame's 1-unit margin
            // leaves a thin red edge around the card.
            rootGrid.Children.Add(new BoxView
            {
                BackgroundColor = Color.Red,
                CornerRadius = new CornerRadius(4)
            });
            rootGrid.Children.Add(frame);

            return new ContentView { Content = rootGrid };
        }

        private IValueConverter FindConverter(string key)
        {
            // Returns null when the key is missing or the value is not an IValueConverter.
            if (Resources != null && Resources.TryGetValue(key, out var value))
                return value as IValueConverter;
            if (Application.Current != null && Application.Current.Resources.TryGetValue(key, out value))
                return value as IValueConverter;
            return null;
        }
    }
}
