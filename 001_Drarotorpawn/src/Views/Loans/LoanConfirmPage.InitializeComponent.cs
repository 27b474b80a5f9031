/*
 * Builds the loan-confirmation page in code. It sets page padding and background per platform,
 * then adds converters and a Frame style as page resources. The content is a scrolling body of
 * three bordered cards, two consent checkboxes and back/confirm buttons, with a half-transparent
 * loading layer on top. Values come from bindings on the page's BindingContext, so paths like
 * Loan.LoanSum, Confirm or ConfirmLoan must match that context's properties and commands. The
 * static helpers at the end build each repeated piece, and this method places their results in
 * grids.
 */
using System.Collections.Generic;
using Xamarin.CommunityToolkit.Extensions;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using drarotor.pawn.Classes;
using drarotor.pawn.Converters;

namespace drarotor.pawn
{
    public partial class LoanConfirmPage : ContentPage
    {
        /// <summary>
        /// A DataTrigger disables the confirm button and greys it while CanProceed is false. The
        /// loading Frame is added after the body in the same grid cell, so it covers the body
        /// whenever IsLoading is true.
        /// </summary>
        private void InitializeComponent()
        {
            var dateTimeShortConverter = new DateTimeShortConverter();
            var decimalToStringConverter = new DecimalToStringConverter();
            var toDisplayConverter = new ToDisplayConverter();

            Padding = Device.RuntimePlatform == Device.iOS
                ? new Thickness(0, 40, 0, 0)
                : new Thickness(0);
            BackgroundColor = Device.RuntimePlatform == Device.iOS
                ? (Color)Application.Current.Resources["_activeColor"]
                : Color.Default;

            Resources.Add(new ResourceDictionary
            {
                { "DateTimeShortConverter", dateTimeShortConverter },
                { "DecimalToStringConverter", decimalToStringConverter },
                { "ToDisplayConverter", toDisplayConverter }
            });

            var commonStates = new VisualStateGroup { Name = "CommonStates" };
            commonStates.States.Add(new VisualState { Name = "Normal" });
            var selectedState = new VisualState { Name = "Selected" };
            selectedState.Setters.Add(new Setter
            {
                Property = VisualElement.BackgroundColorProperty,
                Value = Color.FromHex("#FFFFFF")
            });
            commonStates.States.Add(selectedState);
            var frameStyle = new Style(typeof(Frame));
            frameStyle.Setters.Add(new Setter
            {
                Property = VisualStateManager.VisualStateGroupsProperty,
                Value = new VisualStateGroupList { commonStates }
            });
            Resources.Add(frameStyle);

            var body = new StackLayout
            {
                Background = new SolidColorBrush(Color.FromHex("#f9f9f9"))
            };

            body.Children.Add(new Label
            {
                Text = "Шаг 2 из 4: Подтверждение условий займа",
                HorizontalOptions = LayoutOptions.Center,
                HorizontalTextAlignment = TextAlignment.Center,
                FontSize = Device.GetNamedSize(NamedSize.Subtitle, typeof(Label)),
                Margin = new Thickness(0, 15, 0, 10)
            });

            // Loan summary
            var summaryGrid = new Grid
            {
                RowDefinitions =
                {
                    new RowDefinition { Height = 39 },
                    new RowDefinition { Height = 39 },
                    new RowDefinition { Height = 39 },
                    new RowDefinition { Height = 39 },
                    new RowDefinition { Height = 39 }
                },
                ColumnDefinitions =
                {
                    new ColumnDefinition(),
                    new ColumnDefinition()
                }
            };
            summaryGrid.Children.Add(CreateCaption("Сумма займа", new Thickness(0)), 0, 0);
            summaryGrid.Children.Add(CreateCaption("Дата окончания основного срока", new Thickness(0, -10, 0, 0)), 0, 1);
            summaryGrid.Children.Add(CreateCaption("Дата окончания льготного периода", new Thickness(0, -5, 0, 0)), 0, 2);
            summaryGrid.Children.Add(CreateCaption("Количество дней основного периода", new Thickness(0, -5, 0, 0)), 0, 3);
            summaryGrid.Children.Add(CreateCaption("Количество дней льготного периода", new Thickness(0)), 0, 4);
            summaryGrid.Children.Add(CreateValueLabel(
                new Binding("Loan.LoanSum", converter: toDisplayConverter, stringFormat: "{0} ₽"),
                13, new Thickness(0)), 1, 0);
            summaryGrid.Children.Add(CreateValueLabel(
                new Binding("Loan.RepaymDate", converter: dateTimeShortConverter),
                14, new Thickness(0, -10, 0, 0)), 1, 1);
            summaryGrid.Children.Add(CreateValueLabel(
                new Binding("Loan.EndRepaymDate", converter: dateTimeShortConverter),
                14, new Thickness(0, -6, 0, 0)), 1, 2);
            summaryGrid.Children.Add(CreateValueLabel(
                new Binding("Loan.Longterm"),
                14, new Thickness(0, -5, 0, 0)), 1, 3);
            summaryGrid.Children.Add(CreateValueLabel(
                new Binding("Loan.LongtermEnd"),
                14, new Thickness(0, 1, 0, 0)), 1, 4);
            body.Children.Add(CreateCard(new Thickness(15, 0, 15, 0), summaryGrid));

            // Rates
            var ratesGrid = new Grid
            {
                RowDefinitions =
                {
                    new RowDefinition { Height = 48 },
                    new RowDefinition { Height = 48 },
                    new RowDefinition { Height = 48 }
                },
                ColumnDefinitions =
                {
                    new ColumnDefinition { Width = new GridLength(0.6, GridUnitType.Star) },
                    new ColumnDefinition { Width = new GridLength(0.4, GridUnitType.Star) }
                }
            };
            ratesGrid.Children.Add(CreateCaption("Процентная ставка по займу (осн. срок) в день", new Thickness(0)), 0, 0);
            ratesGrid.Children.Add(CreateCaption("Процентная ставка по займу (льготн. период) в день", new Thickness(0, -5, 0, 0)), 0, 1);
            ratesGrid.Children.Add(CreateCaption("Процентная ставка по займу руб/день", new Thickness(0, 7, 0, 0)), 0, 2);
            ratesGrid.Children.Add(CreateValueLabel(
                new Binding("Loan.LoanRate", converter: toDisplayConverter, converterParameter: FormatUtils.PercentFormat, stringFormat: "{0} %"),
                14, new Thickness(0)), 1, 0);
            ratesGrid.Children.Add(CreateValueLabel(
                new Binding("Loan.PrivLoanRate", converter: toDisplayConverter, converterParameter: FormatUtils.PercentFormat, stringFormat: "{0} %"),
                14, new Thickness(0, -5, 0, 0)), 1, 1);
            ratesGrid.Children.Add(CreateValueLabel(
                new Binding("Loan.SumPerDate", converter: toDisplayConverter, stringFormat: "{0} ₽"),
                14, new Thickness(0, 7, 0, 0)), 1, 2);
            body.Children.Add(CreateCard(new Thickness(15, 11, 15, 0), ratesGrid));

            // Conditions
            var conditionsGrid = new Grid
            {
                RowDefinitions =
                {
                    new RowDefinition { Height = GridLength.Auto },
                    new RowDefinition { Height = 24 }
                },
                ColumnDefinitions =
                {
                    new ColumnDefinition { Width = new GridLength(0.6, GridUnitType.Star) },
                    new ColumnDefinition { Width = new GridLength(0.4, GridUnitType.Star) }
                }
            };
            var conditionsCaption = CreateCaption("Условия", new Thickness(0));
            conditionsCaption.VerticalOptions = LayoutOptions.Center;
            conditionsGrid.Children.Add(conditionsCaption, 0, 0);
            conditionsGrid.Children.Add(CreateCaption("Общие условия займа", new Thickness(0, 3, 0, 0)), 0, 1);
            var promoLabel = new Label
            {
                FontFamily = "Montserrat-Bold",
                FontSize = 13,
                HorizontalOptions = LayoutOptions.End,
                VerticalOptions = LayoutOptions.Start,
                HorizontalTextAlignment = TextAlignment.End
            };
            promoLabel.SetBinding(Label.TextProperty, "Promo");
            conditionsGrid.Children.Add(promoLabel, 1, 0);

            var downloadButton = new ZClickControl
            {
                CornerRadius = 4,
                HorizontalOptions = LayoutOptions.End
            };
            var downloadTap = new TapGestureRecognizer();
            downloadTap.SetBinding(TapGestureRecognizer.CommandProperty, "DownloadConditions");
            downloadButton.GestureRecognizers.Add(downloadTap);
            downloadButton.Content = new Label
            {
                Text = "Скачать",
                TextDecorations = TextDecorations.Underline,
                TextColor = Color.Red,
                Padding = new Thickness(2),
                FontFamily = "Montserrat-Regular",
                FontSize = 14,
                HorizontalOptions = LayoutOptions.End,
                VerticalOptions = LayoutOptions.Start
            };
            conditionsGrid.Children.Add(downloadButton, 1, 1);
            body.Children.Add(CreateCard(new Thickness(15, 10, 15, 0), conditionsGrid));

            // Consents
            body.Children.Add(CreateConsentRow(
                "Confirm",
                "Ознакомление с общими условиями займа подтверждаю.",
                new Thickness(15, 15, 15, 0)));
            body.Children.Add(CreateConsentRow(
                "ConfirmConditions",
                "Согласен, если в случае неисполнения заемщиком обязательства,                               предусмотренного договором займа, обращение взыскания на заложенную вещь                               осуществляется без совершения исполнительной надписи нотариуса.",
                new Thickness(15, 10, 15, 0)));

            // Navigation buttons
            var buttons = new StackLayout
            {
                Orientation = StackOrientation.Horizontal,
                HorizontalOptions = LayoutOptions.Center,
                Margin = new Thickness(0, 10, 0, 10)
            };
            buttons.Children.Add(CreateActionButton("Назад", "NavigateBack", new Thickness(0)));

            var confirmButton = CreateActionButton("Подтвердить", "ConfirmLoan", new Thickness(20, 0, 0, 0));
            confirmButton.SetBinding(VisualElement.IsEnabledProperty, "CanProceed");
            var disabledTrigger = new DataTrigger(typeof(ZClickControl))
            {
                Binding = new Binding("CanProceed"),
                Value = false
            };
            disabledTrigger.Setters.Add(new Setter
            {
                Property = Frame.BorderColorProperty,
                Value = Color.FromHex("#e8e8e8")
            });
            disabledTrigger.Setters.Add(new Setter
            {
                Property = VisualElement.BackgroundColorProperty,
                Value = Color.FromHex("#e8e8e8")
            });
            confirmButton.Triggers.Add(disabledTrigger);
            buttons.Children.Add(confirmButton);
            body.Children.Add(buttons);

            // Loading overlay
            var loadingOverlay = new Frame
            {
                BackgroundColor = Color.Gray,
                Opacity = 0.5,
                Content = new ZActivityIndicator
                {
                    VerticalOptions = LayoutOptions.Center,
                    HeightRequest = 50,
                    IsRunning = true
                }
            };
            loadingOverlay.SetBinding(VisualElement.IsVisibleProperty, "IsLoading");

            var root = new Grid();
            root.Children.Add(body);
            root.Children.Add(loadingOverlay);

            Content = new ScrollView { Content = root };
        }

        /// <summary>
        /// Draws a card as two layers in one grid cell: a black BoxView at 0.3 opacity behind, and
        /// a white Frame inset by 1 unit. The dark layer shows only as a thin border around the
        /// content.
        /// </summary>
        private static Grid CreateCard(Thickness margin, View content)
        {
            var card = new Grid { Margin = margin };
            card.Children.Add(new BoxView
            {
                BackgroundColor = Color.Black,
                HorizontalOptions = LayoutOptions.Fill,
                VerticalOptions = LayoutOptions.Fill,
                Opacity = 0.3,
                CornerRadius = 5
            });
            card.Children.Add(new Frame
            {
                BackgroundColor = Color.White,
                Margin = new Thickness(1),
                CornerRadius = 4,
                Padding = new Thickness(15, 5, 15, 5),
                Content = content
            });
            return card;
        }

        private static Label CreateCaption(string text, Thickness margin)
        {
            return new Label
            {
                Text = text,
                HorizontalOptions = LayoutOptions.Start,
                VerticalOptions = LayoutOptions.Start,
                FontSize = Device.GetNamedSize(NamedSize.Default, typeof(Label)),
                Padding = new Thickness(0),
                Margin = margin
            };
        }

        /// <summary>
        /// Takes any BindingBase so callers can attach a converter and a string format. For
        /// Loan.LoanSum, the converted text is put into "{0} ₽", so the shown value ends in " ₽".
        /// </summary>
        private static Label CreateValueLabel(BindingBase binding, double fontSize, Thickness margin)
        {
            var label = new Label
            {
                HorizontalOptions = LayoutOptions.End,
                VerticalOptions = LayoutOptions.Start,
                FontFamily = "Montserrat-Bold",
                FontSize = fontSize,
                Margin = margin
            };
            label.SetBinding(Label.TextProperty, binding);
            return label;
        }

        /// <summary>
        /// The checkbox is bound TwoWay to checkedPath, so ticking it writes back to the context.
        /// The 0.1/0.9 star split gives the box a tenth of the row width.
        /// </summary>
        private static Grid CreateConsentRow(string checkedPath, string text, Thickness margin)
        {
            var row = new Grid
            {
                Margin = margin,
                ColumnDefinitions =
                {
                    new ColumnDefinition { Width = new GridLength(0.1, GridUnitType.Star) },
                    new ColumnDefinition { Width = new GridLength(0.9, GridUnitType.Star) }
                }
            };
            var checkBox = new CheckBox
            {
                IsEnabled = true,
                VerticalOptions = LayoutOptions.Start,
                HorizontalOptions = LayoutOptions.Start
            };
            checkBox.SetBinding(CheckBox.IsCheckedProperty, checkedPath, BindingMode.TwoWay);
            row.Children.Add(checkBox, 0, 0);
            row.Children.Add(new Label
            {
                Text = text,
                HorizontalOptions = LayoutOptions.Start,
                HorizontalTextAlignment = TextAlignment.Start,
                VerticalOptions = LayoutOptions.Start,
                FontFamily = "Montserrat-Regular",
                FontSize = 12
            }, 1, 0);
            return row;
        }

        /// <summary>
        /// Taps run the command bound by path on a TapGestureRecognizer. The label is
        /// InputTransparent so taps on the text still reach the control's recognizer.
        /// </summary>
        private static ZClickControl CreateActionButton(string text, string commandPath, Thickness margin)
        {
            var button = new ZClickControl
            {
                StyleClass = new List<string> { "ActiveButton" },
                WidthRequest = 140,
                HeightRequest = 10,
                VerticalOptions = LayoutOptions.Center,
                CornerRadius = 4,
                BorderColor = Color.Red,
                Margin = margin
            };
            var tap = new TapGestureRecognizer();
            tap.SetBinding(TapGestureRecognizer.CommandProperty, commandPath);
            button.GestureRecognizers.Add(tap);
            button.Content = new Label
            {
                Text = text,
                HorizontalOptions = LayoutOptions.Center,
                StyleClass = new List<string> { "Button" },
                FontSize = Device.GetNamedSize(NamedSize.Small, typeof(Label)),
                TextColor = Color.White,
                InputTransparent = true,
                HorizontalTextAlignment = TextAlignment.Center,
                Padding = new Thickness(0, -5, 0, -2)
            };
            return button;
        }
    }
}
