/*
 * Builds the loan-confirmation page in code, binding its labels, checkboxes, buttons and loading
 * overlay to the binding context's properties and commands.
 */
using System.Collections.Generic;
using Xamarin.Forms;
using Xamarin.Forms.Internals;
using drarotor.pawn.Converters;

namespace drarotor.pawn.Views.NewLoans
{
    public partial class Loan3ConfirmPageView : ContentPage
    {
        private Loan3ConfirmPageView root;

        /// <summary>
        /// Local functions at the end build the repeated cards, value rows and consent rows.
        /// </summary>
        private void InitializeComponent()
        {
            INameScope nameScope = NameScope.GetNameScope(this) ?? new NameScope();
            NameScope.SetNameScope(this, nameScope);
            nameScope.RegisterName("root", this);
            if (StyleId == null)
                StyleId = "root";
            root = this;

            Resources.Add("inverseBoolConverter", new InverseBoolConverter());
            Resources.Add("dateTimeShortConverter", new DateTimeShortConverter());
            Resources.Add("ranlToDisplayConverter", new ZeroedDigitsToDisplayConverter());

            var selectedState = new VisualState { Name = "Selected" };
            selectedState.Setters.Add(new Setter { Property = VisualElement.BackgroundColorProperty, Value = Color.FromHex("#FFFFFF") });
            var commonStates = new VisualStateGroup { Name = "CommonStates" };
            commonStates.States.Add(new VisualState { Name = "Normal" });
            commonStates.States.Add(selectedState);
            var frameStyle = new Style(typeof(Frame));
            frameStyle.Setters.Add(new Setter { Property = VisualStateManager.VisualStateGroupsProperty, Value = new VisualStateGroupList { commonStates } });
            Resources.Add(frameStyle);

            bool isIos = Device.RuntimePlatform == Device.iOS;
            Padding = isIos ? new Thickness(0, 40, 0, 0) : new Thickness(0);
            if (isIos)
                BackgroundColor = ActiveColor();

            var layoutRoot = new Grid
            {
                RowSpacing = 0,
                Background = new SolidColorBrush(Color.FromHex("#f9f9f9")),
                RowDefinitions =
                {
                    new RowDefinition { Height = GridLength.Auto },
                    new RowDefinition { Height = GridLength.Star },
                    new RowDefinition { Height = GridLength.Auto },
                },
            };

            var titleLabel = new Label
            {
                HorizontalOptions = LayoutOptions.Center,
                HorizontalTextAlignment = TextAlignment.Center,
                FontSize = 18,
                Margin = new Thickness(0, 14, 0, 14),
                Text = "Шаг 3 из 5: Подтверждение условий займа",
            };
            Grid.SetRow(titleLabel, 0);
            layoutRoot.Children.Add(titleLabel);

            var scrollView = new ScrollView { Padding = new Thickness(0, 2, 0, 2) };
            Grid.SetRow(scrollView, 1);
            var stack = new StackLayout();

            var loanGrid = DetailsGrid(5);
            AddCaption(loanGrid, "Сумма займа", 0);
            AddCaption(loanGrid, "Дата окончания основного срока", 1);
            AddCaption(loanGrid, "Дата окончания льготного периода", 2);
            AddCaption(loanGrid, "Количество дней основного периода", 3);
            AddCaption(loanGrid, "Количество дней льготного периода", 4);
            AddValue(loanGrid, "LoanreqAmountText", 0);
            AddValue(loanGrid, "RepaymDateText", 1);
            AddValue(loanGrid, "EndRepaymDateText", 2);
            AddValue(loanGrid, "LongtermText", 3);
            AddValue(loanGrid, "LongtermEndText", 4);
            stack.Children.Add(Card(new Thickness(15, 0, 15, 0), loanGrid));

            var rateGrid = DetailsGrid(3);
            AddCaption(rateGrid, "Процентная ставка по займу (осн. срок) в день", 0);
            AddCaption(rateGrid, "Процентная ставка по займу (льготн. период) в день", 1);
            AddCaption(rateGrid, "Процентная ставка по займу руб/день", 2);
            AddValue(rateGrid, "ProfitPercentText", 0);
            AddValue(rateGrid, "ProfitPercentText", 1);
            AddValue(rateGrid, "ProfitAmountText", 2);
            stack.Children.Add(Card(new Thickness(15, 10, 15, 0), rateGrid));

            var conditionsGrid = new Grid
            {
                RowDefinitions =
                {
                    new RowDefinition { Height = GridLength.Auto },
                    new RowDefinition { Height = GridLength.Auto },
                },
                ColumnDefinitions =
                {
                    new ColumnDefinition { Width = GridLength.Star },
                    new ColumnDefinition { Width = GridLength.Auto },
                },
            };
            var conditionsTitle = new Label
            {
                VerticalOptions = LayoutOptions.Center,
                Padding = new Thickness(0),
                Text = "Условия",
                FontSize = 14,
            };
            Grid.SetColumn(conditionsTitle, 0);
            Grid.SetRow(conditionsTitle, 0);
            conditionsGrid.Children.Add(conditionsTitle);
            var conditionsSubtitle = new Label
            {
                VerticalOptions = LayoutOptions.Center,
                Padding = new Thickness(0),
                Text = "Общие условия займа",
                FontSize = 14,
            };
            Grid.SetColumn(conditionsSubtitle, 0);
            Grid.SetRow(conditionsSubtitle, 1);
            conditionsGrid.Children.Add(conditionsSubtitle);
            var promoLabel = new Label
            {
                HorizontalOptions = LayoutOptions.Center,
                VerticalOptions = LayoutOptions.Center,
                HorizontalTextAlignment = TextAlignment.Center,
                FontFamily = "Montserrat-Bold",
                FontSize = 14,
            };
            promoLabel.SetBinding(Label.TextProperty, "PromoText");
            Grid.SetColumn(promoLabel, 1);
            Grid.SetRow(promoLabel, 0);
            conditionsGrid.Children.Add(promoLabel);
            var downloadButton = new ZClickControl { HorizontalOptions = LayoutOptions.Center };
            Grid.SetColumn(downloadButton, 1);
            Grid.SetRow(downloadButton, 1);
            downloadButton.SetValue(Frame.CornerRadiusProperty, 4f);
            downloadButton.GestureRecognizers.Add(Tap("DownloadConditionsCommand"));
            var downloadLabel = new Label
            {
                TextDecorations = TextDecorations.Underline,
                Padding = new Thickness(2),
                HorizontalOptions = LayoutOptions.Center,
                VerticalOptions = LayoutOptions.Center,
                Text = "Скачать",
                FontFamily = "Montserrat-Regular",
                FontSize = 14,
                TextColor = Color.Red,
            };
            downloadButton.SetValue(ContentView.ContentProperty, downloadLabel);
            conditionsGrid.Children.Add(downloadButton);
            stack.Children.Add(Card(new Thickness(15, 10, 15, 0), conditionsGrid));

            stack.Children.Add(ConsentRow(new Thickness(15, 15, 15, 0), "ConditionsConfirmCommand", "IsConditionsConfirmed",
                "Ознакомление с общими условиями займа подтверждаю."));
            stack.Children.Add(ConsentRow(new Thickness(15, 10, 15, 0), "AgreeCommand", "IsAgreed",
                "Согласен, если в случае неисполнения заемщиком обязательства, предусмотренного договором займа, обращение взыскания на заложенную вещь осуществляется без совершения исполнительной надписи нотариуса."));

            scrollView.Content = stack;
            layoutRoot.Children.Add(scrollView);

            var buttonsGrid = new Grid
            {
                BackgroundColor = Color.White,
                RowSpacing = 0,
                ColumnSpacing = 0,
                Padding = new Thickness(24, 20, 24, 26),
                RowDefinitions = { new RowDefinition { Height = new GridLength(29) } },
                ColumnDefinitions =
                {
                    new ColumnDefinition { Width = new GridLength(45, GridUnitType.Star) },
                    new ColumnDefinition { Width = new GridLength(4, GridUnitType.Star) },
                    new ColumnDefinition { Width = new GridLength(45, GridUnitType.Star) },
                },
            };
            Grid.SetRow(buttonsGrid, 2);

            var backButton = new ZClickControl
            {
                Margin = new Thickness(0),
                StyleClass = new List<string> { "ActiveButton" },
                Background = new SolidColorBrush(Color.White),
            };
            Grid.SetRow(backButton, 0);
            Grid.SetColumn(backButton, 0);
            backButton.SetValue(Layout.PaddingProperty, new Thickness(0));
            backButton.SetValue(Frame.BorderColorProperty, Color.Red);
            backButton.GestureRecognizers.Add(Tap("BackCommand"));
            var backLabel = new Label
            {
                StyleClass = new List<string> { "Button" },
                InputTransparent = true,
                HorizontalOptions = LayoutOptions.Center,
                VerticalOptions = LayoutOptions.CenterAndExpand,
                Text = "Назад",
                FontSize = Device.GetNamedSize(NamedSize.Small, typeof(Label)),
                TextColor = Color.Red,
            };
            backButton.SetValue(ContentView.ContentProperty, backLabel);
            buttonsGrid.Children.Add(backButton);

            var nextButton = new ZClickControl
            {
                Margin = new Thickness(0),
                StyleClass = new List<string> { "ActiveButton" },
            };
            Grid.SetRow(nextButton, 0);
            Grid.SetColumn(nextButton, 2);
            nextButton.SetValue(Layout.PaddingProperty, new Thickness(0));
            nextButton.SetBinding(VisualElement.IsEnabledProperty, "CanNext");
            var nextDisabledTrigger = new DataTrigger(typeof(ZClickControl)) { Binding = new Binding("CanNext"), Value = false };
            nextDisabledTrigger.Setters.Add(new Setter { Property = VisualElement.BackgroundColorProperty, Value = Color.FromHex("#e8e8e8") });
            nextButton.Triggers.Add(nextDisabledTrigger);
            nextButton.GestureRecognizers.Add(Tap("NextCommand"));
            var nextLabel = new Label
            {
                StyleClass = new List<string> { "Button" },
                InputTransparent = true,
                VerticalOptions = LayoutOptions.CenterAndExpand,
                HorizontalOptions = LayoutOptions.Center,
                Text = "Подтвердить",
                FontSize = Device.GetNamedSize(NamedSize.Small, typeof(Label)),
                TextColor = Color.White,
            };
            var nextLabelDisabledTrigger = new DataTrigger(typeof(Label)) { Binding = new Binding("CanNext"), Value = false };
            nextLabelDisabledTrigger.Setters.Add(new Setter { Property = Label.TextColorProperty, Value = Color.Gray });
            nextLabel.Triggers.Add(nextLabelDisabledTrigger);
            nextButton.SetValue(ContentView.ContentProperty, nextLabel);
            buttonsGrid.Children.Add(nextButton);

            layoutRoot.Children.Add(buttonsGrid);

            var loadingFrame = new Frame
            {
                BackgroundColor = Color.Gray,
                Opacity = 0.5,
            };
            Grid.SetRow(loadingFrame, 0);
            Grid.SetRowSpan(loadingFrame, 3);
            loadingFrame.SetBinding(VisualElement.IsVisibleProperty, "IsLoading");
            var loadingIndicator = new ZActivityIndicator
            {
                VerticalOptions = LayoutOptions.Center,
                HeightRequest = 50,
            };
            loadingIndicator.SetValue(ActivityIndicator.IsRunningProperty, true);
            if (isIos)
                loadingIndicator.SetValue(ActivityIndicator.ColorProperty, ActiveColor());
            loadingFrame.Content = loadingIndicator;
            layoutRoot.Children.Add(loadingFrame);

            Content = layoutRoot;

            Color ActiveColor()
            {
                return (Color)Application.Current.Resources["_activeColor"];
            }

            TapGestureRecognizer Tap(string commandPath)
            {
                var tap = new TapGestureRecognizer();
                tap.SetBinding(TapGestureRecognizer.CommandProperty, commandPath);
                return tap;
            }

            Grid DetailsGrid(int rowCount)
            {
                var grid = new Grid
                {
                    RowSpacing = 5,
                    ColumnSpacing = 0,
                    ColumnDefinitions =
                    {
                        new ColumnDefinition { Width = GridLength.Star },
                        new ColumnDefinition { Width = new GridLength(5) },
                        new ColumnDefinition { Width = GridLength.Auto },
                    },
                };
                for (int i = 0; i < rowCount; i++)
                    grid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
                return grid;
            }

            void AddCaption(Grid grid, string text, int row)
            {
                var label = new Label
                {
                    VerticalOptions = LayoutOptions.Center,
                    Text = text,
                    FontSize = 14,
                };
                Grid.SetColumn(label, 0);
                Grid.SetRow(label, row);
                grid.Children.Add(label);
            }

            void AddValue(Grid grid, string path, int row)
            {
                var label = new Label
                {
                    HorizontalOptions = LayoutOptions.End,
                    VerticalOptions = LayoutOptions.Center,
                    FontFamily = "Montserrat-Bold",
                    FontSize = 14,
                };
                label.SetBinding(Label.TextProperty, path);
                Grid.SetColumn(label, 2);
                Grid.SetRow(label, row);
                grid.Children.Add(label);
            }

            Grid Card(Thickness margin, View content)
            {
                var card = new Grid { Margin = margin };
                card.Children.Add(new BoxView
                {
                    BackgroundColor = Color.Black,
                    Opacity = 0.3,
                    CornerRadius = new CornerRadius(5),
                    HorizontalOptions = LayoutOptions.Fill,
                    VerticalOptions = LayoutOptions.Fill,
                });
                card.Children.Add(new Frame
                {
                    BackgroundColor = Color.White,
                    Margin = new Thickness(1),
                    CornerRadius = 4,
                    Padding = new Thickness(15, 10, 15, 10),
                    Content = content,
                });
                return card;
            }

            Grid ConsentRow(Thickness margin, string commandPath, string checkedPath, string text)
            {
                var row = new Grid
                {
                    Margin = margin,
                    ColumnDefinitions =
                    {
                        new ColumnDefinition { Width = new GridLength(0.1, GridUnitType.Star) },
                        new ColumnDefinition { Width = new GridLength(0.9, GridUnitType.Star) },
                    },
                };
                row.GestureRecognizers.Add(Tap(commandPath));
                var checkBox = new CheckBox
                {
                    VerticalOptions = LayoutOptions.Start,
                    HorizontalOptions = LayoutOptions.Start,
                };
                checkBox.SetBinding(CheckBox.IsCheckedProperty, checkedPath, BindingMode.TwoWay);
                Grid.SetColumn(checkBox, 0);
                row.Children.Add(checkBox);
                var label = new Label
                {
                    HorizontalOptions = LayoutOptions.Start,
                    HorizontalTextAlignment = TextAlignment.Start,
                    VerticalOptions = LayoutOptions.Start,
                    Text = text,
                    FontFamily = "Montserrat-Regular",
                    FontSize = 12,
                };
                Grid.SetColumn(label, 1);
                row.Children.Add(label);
                return row;
            }
        }
    }
}
