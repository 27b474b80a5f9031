/*
 * Builds, in code, the item templates for the two collection views of ActionInfoView and attaches
 * them once the XAML layout has loaded. Each template is a factory that makes a fresh vertical
 * stack of views per item, bound by property name to that item's ActionView or
 * PushNotificationView data. Which parts of a row show is decided by boolean properties on the
 * bound item.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using drarotor.pawn.ViewModels;

namespace drarotor.pawn
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ActionInfoView : ContentView, ISlideControl
    {
        public ActionInfoView()
        {
            // InitializeComponent must run first, because it creates the collection view fields
            // from the XAML, and setting ItemTemplate before that would dereference null fields.
            InitializeComponent();
            _actionCollectionView.ItemTemplate = CreateActionTemplate();
            _actionNotificationCollectionView.ItemTemplate = CreateNotificationTemplate();
        }

        private static DataTemplate CreateActionTemplate()
        {
            // The lambda runs for each item that gets a view, so no row shares view instances;
            // bindings give only a path, so they resolve against that row's item as
            // BindingContext.
            return new DataTemplate(() =>
            {
                var nameLabel = new Label { FontAttributes = FontAttributes.Bold };
                nameLabel.SetBinding(Label.TextProperty, nameof(ActionView.Name));

                var commentLabel = new Label();
                commentLabel.SetBinding(Label.TextProperty, nameof(ActionView.Comment));

                var dateLabel = new Label();
                dateLabel.SetBinding(Label.TextProperty, nameof(ActionView.DateView));

                var image = new Image { Aspect = Aspect.AspectFill };
                image.SetBinding(Image.SourceProperty, nameof(ActionView.ImgView));

                // Html text type renders the description's markup instead of showing raw tags.
                var descriptionLabel = new Label { TextType = TextType.Html };
                descriptionLabel.SetBinding(Label.TextProperty, nameof(ActionView.DescriptionHtml));

                // Visibility follows IsPersonal and IsNotPersonal, and the code label sits only in
                // the personal stack, so codes appear only for personal items.
                var personalLayout = new StackLayout();
                personalLayout.SetBinding(VisualElement.IsVisibleProperty, nameof(ActionView.IsPersonal));

                var notPersonalLayout = new StackLayout();
                notPersonalLayout.SetBinding(VisualElement.IsVisibleProperty, nameof(ActionView.IsNotPersonal));

                var codeLabel = new Label { FontAttributes = FontAttributes.Bold };
                codeLabel.SetBinding(Label.TextProperty, nameof(ActionView.Code));
                personalLayout.Children.Add(codeLabel);

                return new StackLayout
                {
                    Children =
                    {
                        nameLabel,
                        commentLabel,
                        dateLabel,
                        image,
                        descriptionLabel,
                        personalLayout,
                        notPersonalLayout
                    }
                };
            });
        }

        private static DataTemplate CreateNotificationTemplate()
        {
            return new DataTemplate(() =>
            {
                var captionLabel = new Label { FontAttributes = FontAttributes.Bold };
                captionLabel.SetBinding(Label.TextProperty, nameof(PushNotificationView.Caption));

                var messageLabel = new Label();
                messageLabel.SetBinding(Label.TextProperty, nameof(PushNotificationView.Message));

                var sendDateLabel = new Label();
                sendDateLabel.SetBinding(Label.TextProperty, nameof(PushNotificationView.SendDateView));

                // A 2-unit-high bar shown only when the notification has a URL, marking such rows.
                var urlIndicator = new BoxView { HeightRequest = 2 };
                urlIndicator.SetBinding(VisualElement.IsVisibleProperty, nameof(PushNotificationView.HasUrl));

                return new StackLayout
                {
                    Children =
                    {
                        captionLabel,
                        messageLabel,
                        sendDateLabel,
                        urlIndicator
                    }
                };
            });
        }
    }
}
