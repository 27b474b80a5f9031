/*
 * Builds in code the visual template for each item in a list of loans on LoanPageTemp.
 * CreateLoanItemTemplate returns a DataTemplate whose factory creates a new card each time an item
 * is shown: a Frame holding a two-column, seven-row grid. Every label and visibility flag binds to
 * properties of that item. The two tap gestures bind to commands on the page's own BindingContext
 * and pass the item as their parameter. Small static label factories keep fonts consistent across
 * rows, and FindConverter resolves converters by key, checking page resources before application
 * resources.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace drarotor.pawn
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class LoanPageTemp : ContentPage
    {
        private DataTemplate CreateLoanItemTemplate()
        {
            // The factory lambda runs once per displayed item, so no view instance is shared
            // between cards; each card gets the item as its BindingContext.
            return new DataTemplate(() =>
            {
                var frame = new Frame
                {
                    BackgroundColor = Color.FromRgb(249, 249, 249),
                    CornerRadius = 4,
                    Padding = new Thickness(4)
                };
                var itemTap = new TapGestureRecognizer();
                // Source is the page itself, so the path reaches the page's BindingContext rather
                // than the item's; that object must expose SelectLoanItem for the tap to do
                // anything.
                itemTap.SetBinding(TapGestureRecognizer.CommandProperty, new Binding("BindingContext.SelectLoanItem", source: this));
                // The path "." binds the whole item, so the command receives the tapped loan item
                // rather than one of its properties.
                itemTap.SetBinding(TapGestureRecognizer.CommandParameterProperty, new Binding("."));
                frame.GestureRecognizers.Add(itemTap);

                // Column 0 (Star) takes the remaining width for text, and column 1 (Auto) is only
                // as wide as the photo button; rows 0 to 6 stack header, ranl line, assay or
                // model, gross weight, net weight, description and cost.
                var grid = new Grid
                {
                    ColumnDefinitions =
                    {
                        new ColumnDefinition { Width = GridLength.Star },
                        new ColumnDefinition { Width = GridLength.Auto }
                    },
                    ColumnSpacing = 0,
                    RowDefinitions =
                    {
                        new RowDefinition { Height = GridLength.Auto },
                        new RowDefinition { Height = GridLength.Auto },
                        new RowDefinition { Height = GridLength.Auto },
                        new RowDefinition { Height = GridLength.Auto },
                        new RowDefinition { Height = GridLength.Auto },
                        new RowDefinition { Height = GridLength.Auto },
                        new RowDefinition { Height = GridLength.Auto }
                    },
                    RowSpacing = 0,
                    BackgroundColor = Color.Transparent
                };

                // Header: selection mark and title
                var headerGrid = new Grid
                {
                    ColumnDefinitions =
                    {
                        new ColumnDefinition { Width = GridLength.Auto },
                        new ColumnDefinition { Width = GridLength.Star }
                    },
                    ColumnSpacing = 0
                };
                // No column is set, so the header stays in column 0 and leaves column 1 of row 0
                // for the photo button.
                Grid.SetRow(headerGrid, 0);

                // Disabled and input-transparent, the checkbox only mirrors selection state, and
                // taps on it reach the frame's recognizer instead.
                var selectCheck = new CheckBox
                {
                    IsEnabled = false,
                    HorizontalOptions = LayoutOptions.Start,
                    VerticalOptions = LayoutOptions.Center,
                    InputTransparent = true
                };
                Grid.SetColumn(selectCheck, 0);
                // OneWay means the checkbox never writes back to IsSelect; selection changes must
                // come from the item or the SelectLoanItem command.
                selectCheck.SetBinding(CheckBox.IsCheckedProperty, new Binding("IsSelect", BindingMode.OneWay));
                headerGrid.Children.Add(selectCheck);

                // With no column set, this transparent BoxView shares column 0 with the checkbox.
                headerGrid.Children.Add(new BoxView { Color = Color.Transparent });

                var titleLabel = new Label
                {
                    VerticalOptions = LayoutOptions.Center,
                    FontSize = Device.GetNamedSize(NamedSize.Caption, typeof(Label)),
                    Margin = new Thickness(0, 5),
                    TextColor = Color.Gray
                };
                Grid.SetColumn(titleLabel, 1);
                // The string overload uses the default binding mode, reading the item's Text
                // property.
                titleLabel.SetBinding(Label.TextProperty, "Text");
                headerGrid.Children.Add(titleLabel);
                grid.Children.Add(headerGrid);

                // Photo button
                var photoButton = new ZClickControl
                {
                    Margin = new Thickness(8, 0),
                    BackgroundColor = Color.Transparent,
                    HorizontalOptions = LayoutOptions.Center,
                    VerticalOptions = LayoutOptions.Center,
                    HeightRequest = 32,
                    WidthRequest = 35
                };
                Grid.SetRow(photoButton, 0);
                Grid.SetColumn(photoButton, 1);
                photoButton.SetValue(Frame.CornerRadiusProperty, 6f);
                var photoTap = new TapGestureRecognizer();
                // Same pattern as the card tap: the command comes from the page's BindingContext,
                // and the parameter is the item.
                photoTap.SetBinding(TapGestureRecognizer.CommandProperty, new Binding("BindingContext.ShowImage", source: this));
                photoTap.SetBinding(TapGestureRecognizer.CommandParameterProperty, new Binding("."));
                photoButton.GestureRecognizers.Add(photoTap);
                // The markup extension is called directly with a null service provider, and its
                // result is cast to ImageSource, so it must return an ImageSource for this name.
                photoButton.Content = new Image
                {
                    Source = (ImageSource)new ImageResourceExtension { Source = "drarotor.pawn.Images.Camera.png" }.ProvideValue(null),
                    Aspect = Aspect.Fill,
                    Opacity = 0.5
                };
                grid.Children.Add(photoButton);

                var ranlLabel = new Label
                {
                    VerticalOptions = LayoutOptions.Center,
                    VerticalTextAlignment = TextAlignment.Center,
                    FontSize = Device.GetNamedSize(NamedSize.Caption, typeof(Label)),
                    TextColor = Color.Gray,
                    LineBreakMode = LineBreakMode.TailTruncation
                };
                Grid.SetRow(ranlLabel, 1);
                Grid.SetColumnSpan(ranlLabel, 2);
                // FindConverter is evaluated during each item's creation, so the converter key
                // must be resolvable by then or card creation fails.
                ranlLabel.SetBinding(Label.TextProperty, new Binding("FirstRanl", converter: FindConverter("RanlToDisplayConverter")));
                grid.Children.Add(ranlLabel);

                // Assay (jewellery only)
                var probStack = new StackLayout { Orientation = StackOrientation.Horizontal };
                Grid.SetRow(probStack, 2);
                Grid.SetColumnSpan(probStack, 2);
                // This stack and modelGrid both occupy row 2. This one binds IsTech through the
                // inverseBoolConverter, while modelGrid binds IsTech directly, matching the
                // jewellery and equipment split in the header comments.
                probStack.SetBinding(VisualElement.IsVisibleProperty, new Binding("IsTech", converter: FindConverter("inverseBoolConverter")));
                probStack.Children.Add(CreateCaptionLabel("Проба:"));
                probStack.Children.Add(CreateValueLabel("ProbF"));
                grid.Children.Add(probStack);

                // Model (equipment only)
                var modelGrid = new Grid
                {
                    ColumnDefinitions =
                    {
                        new ColumnDefinition { Width = GridLength.Auto },
                        new ColumnDefinition { Width = GridLength.Star }
                    }
                };
                Grid.SetRow(modelGrid, 2);
                Grid.SetColumnSpan(modelGrid, 2);
                // The string overload binds IsTech without a converter, the counterpart to
                // probStack's converted binding.
                modelGrid.SetBinding(VisualElement.IsVisibleProperty, "IsTech");
                var modelCaption = CreateCaptionLabel("Модель:");
                Grid.SetColumn(modelCaption, 0);
                modelGrid.Children.Add(modelCaption);
                var modelValue = CreateValueLabel("Brend");
                Grid.SetColumn(modelValue, 1);
                modelGrid.Children.Add(modelValue);
                grid.Children.Add(modelGrid);

                // Gross weight
                var massStack = new StackLayout { Orientation = StackOrientation.Horizontal };
                Grid.SetRow(massStack, 3);
                Grid.SetColumnSpan(massStack, 2);
                massStack.SetBinding(VisualElement.IsVisibleProperty, new Binding("IsTech", converter: FindConverter("inverseBoolConverter")));
                massStack.Children.Add(CreateCaptionLabel("Общий вес:"));
                massStack.Children.Add(CreateValueLabel("MassView"));
                grid.Children.Add(massStack);

                // Net weight
                var massPStack = new StackLayout { Orientation = StackOrientation.Horizontal };
                // Unlike the other rows, no column span is set, so the net weight stack sits only
                // in column 0.
                Grid.SetRow(massPStack, 4);
                massPStack.SetBinding(VisualElement.IsVisibleProperty, new Binding("IsTech", converter: FindConverter("inverseBoolConverter")));
                var massPCaption = CreateCaptionLabel("Чистый вес:");
                // Zero padding and centred alignment are applied to both caption and value, so the
                // two labels line up vertically within the stack.
                massPCaption.Padding = new Thickness(0);
                massPCaption.VerticalOptions = LayoutOptions.Center;
                massPCaption.VerticalTextAlignment = TextAlignment.Center;
                massPStack.Children.Add(massPCaption);
                var massPValue = CreateValueLabel("MassPView");
                massPValue.Padding = new Thickness(0);
                massPValue.VerticalOptions = LayoutOptions.Center;
                massPValue.VerticalTextAlignment = TextAlignment.Center;
                massPStack.Children.Add(massPValue);
                grid.Children.Add(massPStack);

                // Description
                var detailGrid = new Grid
                {
                    ColumnDefinitions =
                    {
                        new ColumnDefinition { Width = GridLength.Auto },
                        new ColumnDefinition { Width = GridLength.Star }
                    }
                };
                Grid.SetRow(detailGrid, 5);
                Grid.SetColumnSpan(detailGrid, 2);
                var detailCaption = CreateCaptionLabel("Описание:");
                Grid.SetColumn(detailCaption, 0);
                detailGrid.Children.Add(detailCaption);
                var detailValue = CreateValueLabel("TextDetail");
                Grid.SetColumn(detailValue, 1);
                detailGrid.Children.Add(detailValue);
                grid.Children.Add(detailGrid);

                // Appraised value
                var costStack = new StackLayout
                {
                    Margin = new Thickness(5, 0),
                    HorizontalOptions = LayoutOptions.End,
                    Spacing = 0,
                    Orientation = StackOrientation.Horizontal
                };
                // Row 6 holds the cost, right-aligned by HorizontalOptions End with a 5-unit
                // horizontal margin.
                Grid.SetRow(costStack, 6);
                Grid.SetColumnSpan(costStack, 2);
                // Spacing 0 joins the three labels into one figure. For example, if CostAView
                // gives 1500 and CostAViewCent gives ,50, the row reads 1500,50 ₽.
                var costLabel = CreateCostLabel();
                costLabel.SetBinding(Label.TextProperty, "CostAView");
                costStack.Children.Add(costLabel);
                var costCentLabel = CreateCostLabel();
                costCentLabel.SetBinding(Label.TextProperty, "CostAViewCent");
                costStack.Children.Add(costCentLabel);
                var currencyLabel = CreateCostLabel();
                // The currency suffix is fixed text, not bound, so it shows regardless of the
                // item.
                currencyLabel.Text = " ₽";
                costStack.Children.Add(currencyLabel);
                grid.Children.Add(costStack);

                frame.Content = grid;
                return frame;
            });
        }

        /// <summary>
        /// Captions use the platform's Caption named size in gray, the same as the title and ranl
        /// labels.
        /// </summary>
        private static Label CreateCaptionLabel(string text)
        {
            return new Label
            {
                Text = text,
                FontSize = Device.GetNamedSize(NamedSize.Caption, typeof(Label)),
                TextColor = Color.Gray
            };
        }

        /// <summary>
        /// Values use a fixed size of 12 rather than a named size and bind their text to the given
        /// property path on the item.
        /// </summary>
        private static Label CreateValueLabel(string path)
        {
            var label = new Label
            {
                FontSize = 12,
                FontFamily = "Montserrat-Bold",
                FontAttributes = FontAttributes.Bold,
                TextColor = Color.Gray
            };
            label.SetBinding(Label.TextProperty, path);
            return label;
        }

        /// <summary>
        /// No size or colour is set, so cost labels take the platform's defaults; VerticalOptions
        /// End keeps the parts bottom-aligned if their heights differ.
        /// </summary>
        private static Label CreateCostLabel()
        {
            return new Label
            {
                FontFamily = "Montserrat-Bold",
                FontAttributes = FontAttributes.Bold,
                VerticalOptions = LayoutOptions.End
            };
        }

        /// <summary>
        /// The page's own Resources are checked first, so a page-level entry overrides an
        /// application-level one with the same key.
        /// </summary>
        private IValueConverter FindConverter(string key)
        {
            if (Resources != null && Resources.TryGetValue(key, out var value))
                return (IValueConverter)value;
            // The ResourceDictionary indexer throws if the key is absent, and the cast throws if
            // the entry is not an IValueConverter; either error surfaces during template creation.
            return (IValueConverter)Application.Current.Resources[key];
        }
    }
}
