/*
 * Builds the visual tree for one loan card and returns its outermost element as an object, for use
 * as a data-template body. The tree is a padded frame holding a clickable control. Inside that are
 * two selection-colored frames wrapping a grid. The grid shows the account text, the bank name and
 * a card image. Every property is bound against the item the template is applied to. Resources are
 * looked up on root first and then in the application, so root can override application-wide
 * styles and converters.
 */
using System;
using System.Collections.Generic;
using Xamarin.Forms;
using drarotor.pawn.ViewModels;

namespace drarotor.pawn
{
    public partial class LoanPage : ContentPage
    {
        private sealed partial class bq
        {
            internal object LoadDataTemplate()
            {
                // Uses root's dictionary only when it exists and holds the key. Otherwise it falls
                // back to the application's dictionary, whose indexer throws for a missing key.
                // The casts at each call site also throw if the found value has another type.
                object Resource(string key)
                {
                    if (root.Resources != null && root.Resources.TryGetValue(key, out var value))
                        return value;
                    return Application.Current.Resources[key];
                }

                var loanViewPageTemplateRoot1 = new Frame
                {
                    Padding = new Thickness(16, 5, 16, 5)
                };

                var loanViewPageTemplateRoot2 = new ZClickControl
                {
                    BackgroundColor = (Color)Resource("_mainBackground")
                };

                // The binding path "." binds CommandParam to the bound item itself rather than to
                // one of its properties.
                loanViewPageTemplateRoot2.SetBinding(ZClickControl.CommandParamProperty, new Binding("."));
                // The handler is a member of root, so every card built here reports clicks to the
                // same object.
                loanViewPageTemplateRoot2.OnClick += new EventHandler<object>(root._partnerCard_Clicked);
                loanViewPageTemplateRoot2.HorizontalOptions = LayoutOptions.Fill;

                var loanViewPageTemplateRoot3 = new Frame();
                // This frame and the next each have a padding of 1. Whatever background this outer
                // frame gets from borderColorConverter shows as a one-unit rim around the inner
                // frame. Both colors follow IsSelect, each through its own converter.
                loanViewPageTemplateRoot3.SetBinding(Frame.BackgroundColorProperty, new Binding("IsSelect", converter: (IValueConverter)Resource("borderColorConverter")));
                loanViewPageTemplateRoot3.CornerRadius = 4f;
                loanViewPageTemplateRoot3.Padding = new Thickness(1);

                var loanViewPageTemplateRoot4 = new Frame
                {
                    IsClippedToBounds = true,
                    CornerRadius = 4f,
                    Padding = new Thickness(1)
                };

                // IsClippedToBounds keeps the grid's content within the rounded corners of this
                // inner frame.
                loanViewPageTemplateRoot4.SetBinding(Frame.BackgroundColorProperty, new Binding("IsSelect", converter: (IValueConverter)Resource("backgroundConverter")));

                // Both rows size to their content. The text takes the remaining width, and the
                // image gets a fixed 64-unit column.
                var loanViewPageTemplateRoot5 = new Grid
                {
                    RowDefinitions = (RowDefinitionCollection)new RowDefinitionCollectionTypeConverter().ConvertFromInvariantString("auto,auto"),
                    ColumnDefinitions = (ColumnDefinitionCollection)new ColumnDefinitionCollectionTypeConverter().ConvertFromInvariantString("*,64"),
                    ColumnSpacing = 5,
                    RowSpacing = 0,
                    Padding = new Thickness(12, 6, 12, 6)
                };

                var accountLabel = new Label();
                Grid.SetColumn(accountLabel, 0);
                Grid.SetRow(accountLabel, 0);
                accountLabel.SetBinding(Label.TextProperty, new Binding("AccountView"));
                accountLabel.Style = (Style)Resource("h2");
                accountLabel.VerticalOptions = LayoutOptions.Center;
                accountLabel.HorizontalOptions = LayoutOptions.Start;
                loanViewPageTemplateRoot5.Children.Add(accountLabel);

                var loanViewPageTemplateRoot6 = new Image();
                Grid.SetColumn(loanViewPageTemplateRoot6, 1);
                // Spanning both rows puts the image beside both labels. Its 64 height matches the
                // column width.
                Grid.SetRowSpan(loanViewPageTemplateRoot6, 2);
                loanViewPageTemplateRoot6.Aspect = Aspect.AspectFit;
                loanViewPageTemplateRoot6.HeightRequest = 64d;
                // The converter receives the fixed string as its parameter along with the value of
                // Img.
                loanViewPageTemplateRoot6.SetBinding(Image.SourceProperty, new Binding("Img", converter: (IValueConverter)Resource("imageConverter"), converterParameter: "drarotor.pawn.Images.Cards"));
                loanViewPageTemplateRoot5.Children.Add(loanViewPageTemplateRoot6);

                var loanViewPageTemplateRoot7 = new Label();
                Grid.SetColumn(loanViewPageTemplateRoot7, 0);
                Grid.SetRow(loanViewPageTemplateRoot7, 1);
                loanViewPageTemplateRoot7.StyleClass = new List<string>
                {
                    "data"
                };

                loanViewPageTemplateRoot7.SetBinding(Label.TextProperty, new Binding("Bank"));
                loanViewPageTemplateRoot7.VerticalOptions = LayoutOptions.Center;
                loanViewPageTemplateRoot7.HorizontalOptions = LayoutOptions.Start;
                loanViewPageTemplateRoot5.Children.Add(loanViewPageTemplateRoot7);

                // The containers are nested from the inside out: the grid, then the clipped frame,
                // the border frame, the click control, and finally the outer padded frame.
                loanViewPageTemplateRoot4.Content = loanViewPageTemplateRoot5;
                loanViewPageTemplateRoot3.Content = loanViewPageTemplateRoot4;
                loanViewPageTemplateRoot2.Content = loanViewPageTemplateRoot3;
                loanViewPageTemplateRoot1.Content = loanViewPageTemplateRoot2;
                return loanViewPageTemplateRoot1;
            }
        }
    }
}
