/*
 * Builds in code a two-tab screen of offers and notifications, with pull-to-refresh lists and
 * slide-up detail panels, all bound to the view's BindingContext.
 */
using System.Collections.Generic;

using Xamarin.Forms;

namespace drarotor.pawn
{
    public partial class ActionInfoView : ContentView, ISlideControl
    {
        /// <summary>
        /// All controls are created first because the template loaders' parentValues and the panels
        /// reference them.
        /// </summary>
        private void InitializeComponent()
        {
            _mainHeader = new Grid();
            _specActionButton = new ZClickControl();
            _notificationButton = new ZClickControl();
            _refreshActionView = new RefreshView();
            _actionCollectionView = new CollectionView();
            _actionNotificationCollectionView = new CollectionView();
            _bottomControl = new ZBottomControl();
            _notificationBottomControl = new ZBottomControl();

            var rootGrid = new Grid
            {
                IsClippedToBounds = true,
                RowSpacing = 0
            };
            rootGrid.RowDefinitions.Add(new RowDefinition
            {
                Height = Device.RuntimePlatform switch
                {
                    Device.iOS => new GridLength(105),
                    Device.Android => new GridLength(65),
                    _ => default(GridLength)
                }
            });
            rootGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Star });

            // Header with the two tabs
            _mainHeader.VerticalOptions = LayoutOptions.FillAndExpand;
            _mainHeader.BackgroundColor = (Color)Application.Current.Resources["_activeColor"];
            _mainHeader.ColumnDefinitions = new ColumnDefinitionCollection
            {
                new ColumnDefinition { Width = GridLength.Star },
                new ColumnDefinition { Width = GridLength.Star }
            };
            _mainHeader.RowDefinitions = new RowDefinitionCollection
            {
                new RowDefinition { Height = new GridLength(62) },
                new RowDefinition { Height = new GridLength(1) },
                new RowDefinition { Height = new GridLength(2) }
            };
            Grid.SetRow(_mainHeader, 0);
            _mainHeader.ColumnSpacing = 0;
            _mainHeader.RowSpacing = 0;
            _mainHeader.Padding = Device.RuntimePlatform == Device.iOS
                ? new Thickness(0, 40, 0, 0)
                : new Thickness(0);

            Grid.SetColumn(_specActionButton, 0);
            Grid.SetRowSpan(_specActionButton, 2);
            _specActionButton.OnClick += _specActionButton_TappedOrClickEvent;
            _specActionButton.HorizontalOptions = LayoutOptions.Fill;

            var specActionGrid = new Grid();
            var specActionLabel = new Label
            {
                Padding = new Thickness(16, 0, 16, 0),
                Text = "СПЕЦИАЛЬНЫЕ ПРЕДЛОЖЕНИЯ",
                StyleClass = new List<string> { "Header" },
                FontSize = 16,
                VerticalOptions = LayoutOptions.Center,
                HorizontalOptions = LayoutOptions.Center
            };
            specActionGrid.Children.Add(specActionLabel);
            var specActionShade = new BoxView
            {
                HorizontalOptions = LayoutOptions.Fill,
                VerticalOptions = LayoutOptions.Fill,
                Opacity = 0.1,
                BackgroundColor = Color.Black
            };
            specActionShade.SetBinding(VisualElement.IsVisibleProperty, "IsNotification");
            specActionGrid.Children.Add(specActionShade);
            _specActionButton.Content = specActionGrid;
            _mainHeader.Children.Add(_specActionButton);

            Grid.SetColumn(_notificationButton, 1);
            Grid.SetRowSpan(_notificationButton, 2);
            _notificationButton.OnClick += _notificationButton_TappedOrClickEvent;
            _notificationButton.HorizontalOptions = LayoutOptions.Fill;

            var notificationGrid = new Grid();
            var notificationLabel = new Label
            {
                Padding = new Thickness(16, 0, 16, 0),
                Text = "УВЕДОМЛЕНИЯ",
                StyleClass = new List<string> { "Header" },
                FontSize = 16,
                VerticalOptions = LayoutOptions.Center,
                HorizontalOptions = LayoutOptions.Center
            };
            notificationGrid.Children.Add(notificationLabel);
            var notificationShade = new BoxView
            {
                HorizontalOptions = LayoutOptions.Fill,
                VerticalOptions = LayoutOptions.Fill,
                Opacity = 0.1,
                BackgroundColor = Color.Black
            };
            notificationShade.SetBinding(VisualElement.IsVisibleProperty, "IsSpec");
            notificationGrid.Children.Add(notificationShade);
            _notificationButton.Content = notificationGrid;
            _mainHeader.Children.Add(_notificationButton);

            var specActionBorder = new BoxView();
            specActionBorder.PropertyChanged += _activeBorder_PropertyChanged;
            specActionBorder.CornerRadius = 2;
            specActionBorder.BackgroundColor = Color.White;
            specActionBorder.Opacity = 0.5;
            specActionBorder.HeightRequest = 1;
            Grid.SetColumn(specActionBorder, 0);
            Grid.SetRow(specActionBorder, 1);
            specActionBorder.VerticalOptions = LayoutOptions.End;
            specActionBorder.Margin = new Thickness(16, 0, 16, 0);
            specActionBorder.SetBinding(VisualElement.IsVisibleProperty, "IsSpec");
            _mainHeader.Children.Add(specActionBorder);

            var notificationBorder = new BoxView();
            notificationBorder.PropertyChanged += _activeBorder_PropertyChanged;
            notificationBorder.CornerRadius = 2;
            notificationBorder.BackgroundColor = Color.White;
            notificationBorder.Opacity = 0.5;
            notificationBorder.HeightRequest = 1;
            Grid.SetColumn(notificationBorder, 1);
            Grid.SetRow(notificationBorder, 1);
            notificationBorder.VerticalOptions = LayoutOptions.End;
            notificationBorder.Margin = new Thickness(16, 0, 16, 0);
            notificationBorder.SetBinding(VisualElement.IsVisibleProperty, "IsNotification");
            _mainHeader.Children.Add(notificationBorder);

            rootGrid.Children.Add(_mainHeader);

            // Lists
            Grid.SetRow(_refreshActionView, 1);
            _refreshActionView.Padding = new Thickness(0);
            _refreshActionView.Refreshing += _refreshActionView_Refreshing;
            _refreshActionView.RefreshColor = (Color)Application.Current.Resources["_activeColor"];

            var listsGrid = new Grid
            {
                RowSpacing = 0,
                BackgroundColor = (Color)Application.Current.Resources["_mainBackground"]
            };

            _actionCollectionView.ItemSizingStrategy = ItemSizingStrategy.MeasureFirstItem;
            _actionCollectionView.SetBinding(VisualElement.IsVisibleProperty, "IsSpec");
            _actionCollectionView.SetBinding(ItemsView.ItemsSourceProperty, "ActionSet.SpecActions");
            _actionCollectionView.SelectionMode = SelectionMode.None;
            _actionCollectionView.PropertyChanged += _actionCollectionView_PropertyChanged;

            var noActionsLabel = new Label
            {
                Text = "Нет предложений",
                BackgroundColor = Color.White,
                VerticalOptions = LayoutOptions.Center,
                HorizontalOptions = LayoutOptions.Center
            };
            var noActionsGrid = new Grid
            {
                HeightRequest = 64,
                WidthRequest = 300,
                HorizontalOptions = LayoutOptions.Center,
                Padding = new Thickness(10)
            };
            noActionsGrid.Children.Add(noActionsLabel);
            var noActionsInnerFrame = new Frame
            {
                IsClippedToBounds = true,
                CornerRadius = 4,
                Padding = new Thickness(1, 1, 1, 1),
                BackgroundColor = Color.White,
                Content = noActionsGrid
            };
            var noActionsBorderFrame = new Frame
            {
                BackgroundColor = (Color)Application.Current.Resources["_separateColor"],
                CornerRadius = 4,
                Padding = new Thickness(1),
                VerticalOptions = LayoutOptions.Start,
                Content = noActionsInnerFrame
            };
            var noActionsFrame = new Frame
            {
                Padding = new Thickness(16, 5, 16, 5),
                Content = noActionsBorderFrame
            };
            _actionCollectionView.EmptyView = noActionsFrame;
            _actionCollectionView.ItemsLayout = new LinearItemsLayout(ItemsLayoutOrientation.Vertical);

            var actionTemplateLoader = new ActionTemplateLoader();
            var actionTemplate = new DataTemplate(actionTemplateLoader.LoadDataTemplate);
            actionTemplateLoader.parentValues = new object[] { actionTemplate, _actionCollectionView, listsGrid, _refreshActionView, rootGrid, this };
            actionTemplateLoader.root = this;
            _actionCollectionView.ItemTemplate = actionTemplate;
            listsGrid.Children.Add(_actionCollectionView);

            _actionNotificationCollectionView.ItemSizingStrategy = ItemSizingStrategy.MeasureFirstItem;
            _actionNotificationCollectionView.SetBinding(VisualElement.IsVisibleProperty, "IsNotification");
            _actionNotificationCollectionView.SetBinding(ItemsView.ItemsSourceProperty, "ActionSet.Notifications");
            _actionNotificationCollectionView.SelectionMode = SelectionMode.None;
            _actionNotificationCollectionView.PropertyChanged += _actionCollectionView_PropertyChanged;

            var noNotificationsLabel = new Label
            {
                Text = "Нет уведомлений",
                BackgroundColor = Color.White,
                VerticalOptions = LayoutOptions.Center,
                HorizontalOptions = LayoutOptions.Center
            };
            var noNotificationsGrid = new Grid
            {
                HeightRequest = 64,
                WidthRequest = 300,
                HorizontalOptions = LayoutOptions.Center,
                Padding = new Thickness(10)
            };
            noNotificationsGrid.Children.Add(noNotificationsLabel);
            var noNotificationsInnerFrame = new Frame
            {
                IsClippedToBounds = true,
                CornerRadius = 4,
                Padding = new Thickness(1, 1, 1, 1),
                BackgroundColor = Color.White,
                Content = noNotificationsGrid
            };
            var noNotificationsBorderFrame = new Frame
            {
                BackgroundColor = (Color)Application.Current.Resources["_separateColor"],
                CornerRadius = 4,
                Padding = new Thickness(1),
                VerticalOptions = LayoutOptions.Start,
                Content = noNotificationsInnerFrame
            };
            var noNotificationsFrame = new Frame
            {
                Padding = new Thickness(16, 5, 16, 5),
                Content = noNotificationsBorderFrame
            };
            _actionNotificationCollectionView.EmptyView = noNotificationsFrame;
            _actionNotificationCollectionView.ItemsLayout = new LinearItemsLayout(ItemsLayoutOrientation.Vertical);

            var notificationTemplateLoader = new NotificationTemplateLoader();
            var notificationTemplate = new DataTemplate(notificationTemplateLoader.LoadDataTemplate);
            notificationTemplateLoader.parentValues = new object[] { notificationTemplate, _actionNotificationCollectionView, listsGrid, _refreshActionView, rootGrid, this };
            notificationTemplateLoader.root = this;
            _actionNotificationCollectionView.ItemTemplate = notificationTemplate;
            listsGrid.Children.Add(_actionNotificationCollectionView);

            var loadIndicator = new ZActivityIndicator();
            loadIndicator.Color = (Color)Application.Current.Resources["_activeColor"];
            loadIndicator.SetBinding(ActivityIndicator.IsRunningProperty, "IsActionsLoad");
            loadIndicator.SetBinding(VisualElement.IsVisibleProperty, "IsActionsLoad");
            loadIndicator.HeightRequest = 32;
            loadIndicator.Opacity = 0.6;
            loadIndicator.VerticalOptions = LayoutOptions.Start;
            loadIndicator.Margin = new Thickness(0, 32, 0, 0);
            listsGrid.Children.Add(loadIndicator);

            _refreshActionView.Content = listsGrid;
            rootGrid.Children.Add(_refreshActionView);

            // Shadow under the header
            var headerShadow = new BoxView
            {
                HeightRequest = 8,
                VerticalOptions = LayoutOptions.Start
            };
            Grid.SetRow(headerShadow, 1);
            var headerShadowBrush = new LinearGradientBrush
            {
                StartPoint = new Point(0, 0),
                EndPoint = new Point(0, 1)
            };
            headerShadowBrush.GradientStops.Add(new GradientStop { Color = Color.FromHex("#F2AAAA"), Offset = 0f });
            headerShadowBrush.GradientStops.Add(new GradientStop { Color = Color.Transparent, Offset = 1f });
            headerShadow.Background = headerShadowBrush;
            rootGrid.Children.Add(headerShadow);

            // Offer details panel
            Grid.SetRowSpan(_bottomControl, 2);
            _bottomControl.VerticalOptions = LayoutOptions.FillAndExpand;
            _bottomControl.BackgroundColor = new Color(0, 0, 0, 0.800000011920929);
            _bottomControl.FormBackgroundColor = (Color)Application.Current.Resources["_mainBackground"];
            _bottomControl.SetValue(Layout.PaddingProperty, new Thickness(0));
            _bottomControl.FormCornerRadius = 10f;
            _bottomControl.FormMargin = new Thickness(0, 40, 0, -10);

            var actionPanel = new StackLayout { Padding = new Thickness(20) };
            var actionPanelHandle = new BoxView
            {
                BackgroundColor = (Color)Application.Current.Resources["_tabseparateColor"],
                HeightRequest = 4,
                CornerRadius = 2,
                WidthRequest = 40,
                HorizontalOptions = LayoutOptions.Center
            };
            actionPanel.Children.Add(actionPanelHandle);

            var actionPanelGrid = new Grid
            {
                ColumnDefinitions = new ColumnDefinitionCollection
                {
                    new ColumnDefinition { Width = GridLength.Star },
                    new ColumnDefinition { Width = GridLength.Auto }
                },
                RowDefinitions = new RowDefinitionCollection
                {
                    new RowDefinition { Height = GridLength.Auto },
                    new RowDefinition { Height = GridLength.Star }
                }
            };

            var actionTitleStack = new StackLayout { Spacing = 0 };
            Grid.SetRow(actionTitleStack, 0);
            Grid.SetColumn(actionTitleStack, 0);

            var actionNameLabel = new Label { VerticalOptions = LayoutOptions.Center };
            actionNameLabel.SetBinding(Label.TextProperty, "Name");
            actionNameLabel.FontSize = 24;
            actionNameLabel.StyleClass = new List<string> { "Bold" };
            actionNameLabel.FontAttributes = FontAttributes.None;
            actionTitleStack.Children.Add(actionNameLabel);

            var actionCommentLabel = new Label();
            Grid.SetRow(actionCommentLabel, 1);
            Grid.SetColumn(actionCommentLabel, 0);
            actionCommentLabel.StyleClass = new List<string> { "Control" };
            actionCommentLabel.FontSize = Device.GetNamedSize(NamedSize.Caption, typeof(Label));
            actionCommentLabel.HorizontalTextAlignment = TextAlignment.Start;
            actionCommentLabel.SetBinding(Label.TextProperty, "Comment");
            actionTitleStack.Children.Add(actionCommentLabel);

            var actionDateLabel = new Label { VerticalOptions = LayoutOptions.Center };
            actionDateLabel.StyleClass = new List<string> { "Description" };
            actionDateLabel.HorizontalTextAlignment = TextAlignment.End;
            actionDateLabel.SetBinding(Label.TextProperty, "DateView");
            actionDateLabel.FontSize = 12;
            actionTitleStack.Children.Add(actionDateLabel);

            actionPanelGrid.Children.Add(actionTitleStack);

            var actionScroll = new ScrollView();
            Grid.SetRow(actionScroll, 1);
            Grid.SetColumn(actionScroll, 0);

            var actionDetailsGrid = new Grid
            {
                ColumnDefinitions = new ColumnDefinitionCollection
                {
                    new ColumnDefinition { Width = GridLength.Star }
                },
                RowDefinitions = new RowDefinitionCollection
                {
                    new RowDefinition { Height = GridLength.Auto },
                    new RowDefinition { Height = GridLength.Auto },
                    new RowDefinition { Height = GridLength.Star }
                }
            };

            var actionImage = new Image();
            Grid.SetRow(actionImage, 0);
            Grid.SetColumn(actionImage, 0);
            actionImage.SetBinding(Image.SourceProperty, "ImgView");
            actionImage.Aspect = Aspect.AspectFit;
            actionImage.HeightRequest = 200;
            actionDetailsGrid.Children.Add(actionImage);

            var actionDescriptionLabel = new Label();
            Grid.SetRow(actionDescriptionLabel, 1);
            Grid.SetColumn(actionDescriptionLabel, 0);
            actionDescriptionLabel.FontSize = Device.GetNamedSize(NamedSize.Body, typeof(Label));
            actionDescriptionLabel.HorizontalTextAlignment = TextAlignment.Start;
            actionDescriptionLabel.SetBinding(Label.TextProperty, "DescriptionHtml");
            actionDescriptionLabel.TextType = TextType.Html;
            actionDetailsGrid.Children.Add(actionDescriptionLabel);

            var actionFooterGrid = new Grid();
            Grid.SetRow(actionFooterGrid, 2);
            Grid.SetColumn(actionFooterGrid, 0);
            actionFooterGrid.ColumnDefinitions = new ColumnDefinitionCollection
            {
                new ColumnDefinition { Width = GridLength.Star },
                new ColumnDefinition { Width = GridLength.Auto }
            };

            var personalLabel = new Label();
            personalLabel.StyleClass = new List<string> { "Control" };
            personalLabel.FontSize = Device.GetNamedSize(NamedSize.Caption, typeof(Label));
            personalLabel.SetBinding(VisualElement.IsVisibleProperty, "IsPersonal");
            personalLabel.HorizontalTextAlignment = TextAlignment.Start;
            personalLabel.Text = "Персональная";
            actionFooterGrid.Children.Add(personalLabel);

            var commonLabel = new Label();
            commonLabel.StyleClass = new List<string> { "Control" };
            commonLabel.FontSize = Device.GetNamedSize(NamedSize.Caption, typeof(Label));
            commonLabel.SetBinding(VisualElement.IsVisibleProperty, "IsNotPersonal");
            commonLabel.HorizontalTextAlignment = TextAlignment.Start;
            commonLabel.Text = "Общая";
            actionFooterGrid.Children.Add(commonLabel);

            var actionCodeLabel = new Label();
            actionCodeLabel.StyleClass = new List<string> { "Description" };
            actionCodeLabel.FontSize = Device.GetNamedSize(NamedSize.Caption, typeof(Label));
            actionCodeLabel.HorizontalTextAlignment = TextAlignment.End;
            actionCodeLabel.SetBinding(Label.TextProperty, "Code");
            actionFooterGrid.Children.Add(actionCodeLabel);

            actionDetailsGrid.Children.Add(actionFooterGrid);
            actionScroll.Content = actionDetailsGrid;
            actionPanelGrid.Children.Add(actionScroll);
            actionPanel.Children.Add(actionPanelGrid);
            _bottomControl.FormControll = actionPanel;
            rootGrid.Children.Add(_bottomControl);

            // Notification details panel
            Grid.SetRowSpan(_notificationBottomControl, 2);
            _notificationBottomControl.VerticalOptions = LayoutOptions.FillAndExpand;
            _notificationBottomControl.BackgroundColor = new Color(0, 0, 0, 0.800000011920929);
            _notificationBottomControl.FormBackgroundColor = (Color)Application.Current.Resources["_mainBackground"];
            _notificationBottomControl.SetValue(Layout.PaddingProperty, new Thickness(0));
            _notificationBottomControl.FormCornerRadius = 10f;
            _notificationBottomControl.FormMargin = new Thickness(0, 40, 0, -10);

            var notificationPanel = new StackLayout { Padding = new Thickness(20) };
            var notificationPanelHandle = new BoxView
            {
                BackgroundColor = (Color)Application.Current.Resources["_tabseparateColor"],
                HeightRequest = 4,
                CornerRadius = 2,
                WidthRequest = 40,
                HorizontalOptions = LayoutOptions.Center
            };
            notificationPanel.Children.Add(notificationPanelHandle);

            var notificationPanelGrid = new Grid
            {
                ColumnDefinitions = new ColumnDefinitionCollection
                {
                    new ColumnDefinition { Width = GridLength.Star }
                },
                RowDefinitions = new RowDefinitionCollection
                {
                    new RowDefinition { Height = GridLength.Star }
                }
            };

            var notificationStack = new StackLayout { Spacing = 0 };
            Grid.SetRow(notificationStack, 0);
            Grid.SetColumn(notificationStack, 0);

            var notificationCaptionLabel = new Label { VerticalOptions = LayoutOptions.Center };
            notificationCaptionLabel.SetBinding(Label.TextProperty, "Caption");
            notificationCaptionLabel.FontSize = 24;
            notificationCaptionLabel.StyleClass = new List<string> { "Bold" };
            notificationCaptionLabel.FontAttributes = FontAttributes.None;
            notificationStack.Children.Add(notificationCaptionLabel);

            var notificationMessageLabel = new Label();
            notificationMessageLabel.StyleClass = new List<string> { "Control" };
            notificationMessageLabel.HorizontalTextAlignment = TextAlignment.Start;
            notificationMessageLabel.SetBinding(Label.TextProperty, "Message");
            notificationStack.Children.Add(notificationMessageLabel);

            var notificationDateLabel = new Label { VerticalOptions = LayoutOptions.Center };
            notificationDateLabel.StyleClass = new List<string> { "Description" };
            notificationDateLabel.HorizontalTextAlignment = TextAlignment.End;
            notificationDateLabel.SetBinding(Label.TextProperty, "SendDateView");
            notificationDateLabel.FontSize = 12;
            notificationStack.Children.Add(notificationDateLabel);

            var openUrlButton = new ZTextButtonControl();
            openUrlButton.SetValue(ZTextButtonControl.TextProperty, "Перейти");
            openUrlButton.SetBinding(VisualElement.IsVisibleProperty, "HasUrl");
            openUrlButton.OnClick += _openUrlButton_Clicked;
            openUrlButton.VerticalOptions = LayoutOptions.End;
            openUrlButton.HorizontalOptions = LayoutOptions.FillAndExpand;
            openUrlButton.Margin = new Thickness(0, 18, 0, 0);
            openUrlButton.StyleClass = new List<string> { "ActiveButton" };
            notificationStack.Children.Add(openUrlButton);

            notificationPanelGrid.Children.Add(notificationStack);
            notificationPanel.Children.Add(notificationPanelGrid);
            _notificationBottomControl.FormControll = notificationPanel;
            rootGrid.Children.Add(_notificationBottomControl);

            Content = rootGrid;
        }
    }
}
