/*
 * Builds the visual tree for one ticket row in a TicketListView list and wires it to the owning
 * view. LoadDataTemplate puts an image and labels on a two-column grid, wraps the grid in a
 * clickable control and returns it inside a StackLayout. Its bindings have no explicit source, so
 * they resolve against the item's BindingContext using TicketInfoView property names. Styles and
 * converters come from FindResource, which looks in parentValues first and then in the application
 * resources.
 */
using System;

using Xamarin.Forms;

using drarotor.pawn.ViewModels;

namespace drarotor.pawn
{
    public partial class TicketListView : ContentView, ISlideControl, IDisposable
    {
        private sealed partial class TicketInfoTemplate
        {
            /// <summary>
            /// Resource scopes searched in array order by FindResource; it may be null, and then
            /// only application resources are used.
            /// </summary>
            internal object[] parentValues;
            /// <summary>
            /// Owning view whose ZClickControl_ZbInfo handler receives clicks; it must be set
            /// before LoadDataTemplate runs, because the handler is read from it there.
            /// </summary>
            internal TicketListView root;

            /// <summary>
            /// Each call creates a fresh tree of controls, so every list item gets its own
            /// instances and no control is shared between rows.
            /// </summary>
            internal object LoadDataTemplate()
            {
                // The first column is fixed at 76 units for the picture, and the star column takes
                // the remaining width for the text rows.
                var vertical_template = new Grid
                {
                    RowSpacing = 6,
                    ColumnSpacing = 12,
                    ColumnDefinitions = (ColumnDefinitionCollection)new ColumnDefinitionCollectionTypeConverter().ConvertFromInvariantString("76,*"),
                    RowDefinitions = (RowDefinitionCollection)new RowDefinitionCollectionTypeConverter().ConvertFromInvariantString("auto"),
                    VerticalOptions = LayoutOptions.Start,
                };

                var nomenclature_image = new Image { Aspect = Aspect.AspectFill };
                // The image source is bound per item, so it changes whenever the row's
                // BindingContext changes.
                nomenclature_image.SetBinding(Image.SourceProperty, nameof(TicketInfoView.ImgView));

                var nomenclature_img = new Frame
                {
                    CornerRadius = 10,
                    VerticalOptions = LayoutOptions.StartAndExpand,
                    HorizontalOptions = LayoutOptions.StartAndExpand,
                    Content = nomenclature_image
                };
                Grid.SetColumn(nomenclature_img, 0);
                Grid.SetRow(nomenclature_img, 0);
                // The rounded picture spans rows 0 to 3 of the left column, alongside the three
                // data labels and the probe weight row on the right.
                Grid.SetRowSpan(nomenclature_img, 4);
                vertical_template.Children.Add(nomenclature_img);

                vertical_template.Children.Add(CreateDataLabel(nameof(TicketInfoView.Ranl), 0));
                vertical_template.Children.Add(CreateDataLabel(nameof(TicketInfoView.Text), 1));
                vertical_template.Children.Add(CreateDataLabel(nameof(TicketInfoView.TextDetail), 2));

                var probe_caption = CreateCaptionLabel();
                probe_caption.SetBinding(Label.TextProperty, nameof(TicketInfoView.ProbeViewCaption));
                // Row 3 pairs a caption bound to ProbeViewCaption with its value, so both the
                // caption text and the value come from the item.
                var technological_vesStackLayout = CreateWeightRow(3, probe_caption, CreateValueLabel(nameof(TicketInfoView.ProbeView)));
                vertical_template.Children.Add(technological_vesStackLayout);

                var total_caption = CreateCaptionLabel();
                total_caption.Text = "Общий вес: ";
                var total_vesStackLayout = CreateWeightRow(4, total_caption, CreateValueLabel(nameof(TicketInfoView.MassView)));
                // The inverse converter shows the total weight row only when IsTech is false; the
                // same rule hides the net weight row below.
                total_vesStackLayout.SetBinding(VisualElement.IsVisibleProperty, new Binding(nameof(TicketInfoView.IsTech), converter: (IValueConverter)FindResource("inverseBoolConverter")));
                vertical_template.Children.Add(total_vesStackLayout);

                var probe_caption_net = CreateCaptionLabel();
                probe_caption_net.Text = "Чистый вес: ";
                var probe_veStackLayout = CreateWeightRow(5, probe_caption_net, CreateValueLabel(nameof(TicketInfoView.MassPView)));
                probe_veStackLayout.SetBinding(VisualElement.IsVisibleProperty, new Binding(nameof(TicketInfoView.IsTech), converter: (IValueConverter)FindResource("inverseBoolConverter")));
                vertical_template.Children.Add(probe_veStackLayout);

                var click_control = new ZClickControl
                {
                    HorizontalOptions = LayoutOptions.Fill,
                    Content = vertical_template
                };
                Grid.SetColumn(click_control, 2);
                Grid.SetRow(click_control, 6);
                // The "." path passes the whole bound item as the command parameter rather than
                // one of its properties.
                click_control.SetBinding(ZClickControl.CommandParamProperty, ".");
                click_control.OnClick += root.ZClickControl_ZbInfo;

                return new StackLayout
                {
                    Children = { click_control }
                };
            }

            /// <summary>
            /// Places a bound label with the "data" style class in the right column at the given
            /// row, for example Text in row 1.
            /// </summary>
            private static Label CreateDataLabel(string bindPath, int row)
            {
                var label = new Label { StyleClass = new[] { "data" }, HorizontalOptions = LayoutOptions.Start, VerticalOptions = LayoutOptions.Center };
                label.SetBinding(Label.TextProperty, bindPath);
                Grid.SetRow(label, row);
                Grid.SetColumn(label, 1);
                return label;
            }

            private static Label CreateCaptionLabel()
            {
                return new Label { StyleClass = new[] { "data" }, VerticalOptions = LayoutOptions.Start };
            }

            /// <summary>
            /// The "h2" style is resolved from the resource chain on each call, because a static
            /// method could not reach parentValues.
            /// </summary>
            private Label CreateValueLabel(string bindPath)
            {
                var label = new Label { Style = (Style)FindResource("h2"), VerticalOptions = LayoutOptions.Start };
                label.SetBinding(Label.TextProperty, bindPath);
                return label;
            }

            /// <summary>
            /// Lays the caption and value side by side with no spacing and places the pair in
            /// column 1 at the given row.
            /// </summary>
            private static StackLayout CreateWeightRow(int row, Label caption, Label value)
            {
                var stackLayout = new StackLayout { Spacing = 0, Orientation = StackOrientation.Horizontal, HorizontalOptions = LayoutOptions.Start };
                Grid.SetRow(stackLayout, row);
                Grid.SetColumn(stackLayout, 1);
                stackLayout.Children.Add(caption);
                stackLayout.Children.Add(value);
                return stackLayout;
            }

            private object FindResource(string key)
            {
                if (parentValues != null)
                {
                    foreach (var parent in parentValues)
                    {
                        // Providers whose resources are not created yet are skipped, so reading
                        // their Resources does not force them into existence.
                        if (parent is IResourcesProvider provider && provider.IsResourcesCreated && provider.Resources.TryGetValue(key, out var value))
                            return value;
                    }
                }

                // Application resources are checked only after no parent scope holds the key, so a
                // parent scope overrides an application-wide entry.
                if (Application.Current != null && Application.Current.Resources.TryGetValue(key, out var appValue))
                    return appValue;

                // A missing key yields null; the callers then get a null Style or converter.
                return null;
            }
        }
    }
}
