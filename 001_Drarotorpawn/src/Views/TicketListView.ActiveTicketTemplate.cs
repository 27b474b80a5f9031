using System;
using System.Collections.Generic;
using Xamarin.Forms;

namespace drarotor.pawn
{
    public partial class TicketListView : ContentView, ISlideControl, IDisposable
    {
        private sealed partial class en
        {
            internal TicketListView root;

            internal object LoadDataTemplate()
            {
                Frame obj = new Frame();
                Frame frame = new Frame();
                Frame frame2 = new Frame();
                Grid grid = new Grid();
                StackLayout stackLayout3 = new StackLayout();
                ZClickControl zclickControl = new ZClickControl();
                ZLabel zlabel = new ZLabel();
                Label label = new Label();
                Label label2 = new Label();
                StackLayout stackLayout = new StackLayout();
                ZClickControl zclickControl2 = new ZClickControl();
                ZLabel zlabel2 = new ZLabel();
                StackLayout stackLayout2 = new StackLayout();
                Label label3 = new Label();
                Label label4 = new Label();
                Label label5 = new Label();
                Label label6 = new Label();
                Label label7 = new Label();
                Label label8 = new Label();

                obj.Padding = new Thickness(16.0, 5.0, 16.0, 5.0);

                frame.SetDynamicResource(VisualElement.BackgroundColorProperty, "_separateColor");
                frame.CornerRadius = 4f;
                frame.Padding = new Thickness(1.0);

                frame2.IsClippedToBounds = true;
                frame2.Padding = new Thickness(1.0);
                frame2.BackgroundColor = new Color(1.0, 1.0, 1.0, 1.0);
                frame2.CornerRadius = 4f;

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

                Grid.SetColumn(stackLayout3, 0);
                Grid.SetRowSpan(stackLayout3, 2);
                stackLayout3.VerticalOptions = LayoutOptions.Center;
                stackLayout3.Padding = new Thickness(0.0, 0.0, 0.0, 0.0);
                stackLayout3.Spacing = 0.0;

                zclickControl.OnClick += root.ZClickControl_ShowInfo;
                zclickControl.SetBinding(ZClickControl.CommandParamProperty, ".");
                zclickControl.CornerRadius = 4f;
                zclickControl.Padding = new Thickness(1.0);
                zclickControl.BackgroundColor = new Color(1.0, 1.0, 1.0, 1.0);
                zclickControl.ClickBackgroundColor = Color.Transparent;
                zlabel.Text = "X";
                zlabel.FontFamily = "Glyphter";
                zlabel.FontSize = 32.0;
                zlabel.SetDynamicResource(Label.TextColorProperty, "_textColor");
                zclickControl.Content = zlabel;
                stackLayout3.Children.Add(zclickControl);

                label.SetBinding(Label.TextProperty, "ProfitView");
                label.Margin = Device.RuntimePlatform == Device.iOS ? new Thickness(0.0, 5.0, 0.0, 0.0) : new Thickness(0.0);
                stackLayout3.Children.Add(label);
                grid.Children.Add(stackLayout3);

                Grid.SetColumn(label2, 1);
                label2.Padding = new Thickness(0.0, 0.0, 10.0, 0.0);
                label2.StyleClass = new List<string>(1) { "data" };
                label2.SetBinding(Label.TextProperty, "LoanHeaderView");
                label2.VerticalOptions = LayoutOptions.Center;
                grid.Children.Add(label2);

                Grid.SetColumn(stackLayout, 2);
                Grid.SetRowSpan(stackLayout, 2);
                stackLayout.VerticalOptions = LayoutOptions.Start;
                stackLayout.HorizontalOptions = LayoutOptions.End;
                stackLayout.Padding = new Thickness(0.0, 4.0, 0.0, 0.0);
                stackLayout.Spacing = 0.0;

                zclickControl2.OnClick += root.ZClickControl_PayShow;
                zclickControl2.SetBinding(ZClickControl.CommandParamProperty, ".");
                zclickControl2.IsClippedToBounds = true;
                zclickControl2.CornerRadius = 4f;
                zclickControl2.Padding = new Thickness(1.0);
                zclickControl2.BackgroundColor = new Color(1.0, 1.0, 1.0, 1.0);
                zclickControl2.SetBinding(VisualElement.IsVisibleProperty, "NeedPay");
                zclickControl2.ClickBackgroundColor = Color.Transparent;
                zlabel2.Text = "Y";
                zlabel2.FontFamily = "Glyphter";
                zlabel2.FontSize = 32.0;
                zlabel2.SetDynamicResource(Label.TextColorProperty, "_textColor");
                zclickControl2.Content = zlabel2;
                stackLayout.Children.Add(zclickControl2);
                grid.Children.Add(stackLayout);

                stackLayout2.Spacing = 0.0;
                Grid.SetColumnSpan(stackLayout2, 2);
                stackLayout2.Orientation = StackOrientation.Horizontal;
                Grid.SetRow(stackLayout2, 1);
                Grid.SetColumn(stackLayout2, 1);
                stackLayout2.Padding = new Thickness(0.0, 2.0, 0.0, 4.0);
                stackLayout2.HorizontalOptions = LayoutOptions.Start;

                label3.SetBinding(Label.TextProperty, "BalanceLoanView");
                label3.SetDynamicResource(VisualElement.StyleProperty, "h3");
                label3.VerticalOptions = LayoutOptions.End;
                stackLayout2.Children.Add(label3);

                label4.SetBinding(Label.TextProperty, "BalanceLoanViewCent");
                label4.SetDynamicResource(VisualElement.StyleProperty, "h3Cent");
                label4.VerticalOptions = LayoutOptions.End;
                stackLayout2.Children.Add(label4);

                label5.Text = " ₽ / ";
                label5.SetDynamicResource(VisualElement.StyleProperty, "h3");
                label5.VerticalOptions = LayoutOptions.End;
                stackLayout2.Children.Add(label5);

                label6.SetBinding(Label.TextProperty, "ProfitAmView");
                label6.SetDynamicResource(VisualElement.StyleProperty, "h3");
                label6.VerticalOptions = LayoutOptions.End;
                label6.SetBinding(Label.TextColorProperty, "ActiveColor");
                stackLayout2.Children.Add(label6);

                label7.SetBinding(Label.TextProperty, "ProfitAmViewCent");
                label7.SetDynamicResource(VisualElement.StyleProperty, "h3Cent");
                label7.VerticalOptions = LayoutOptions.End;
                label7.SetBinding(Label.TextColorProperty, "ActiveColor");
                stackLayout2.Children.Add(label7);

                label8.Text = " ₽";
                label8.SetDynamicResource(VisualElement.StyleProperty, "h3");
                label8.VerticalOptions = LayoutOptions.End;
                label8.SetBinding(Label.TextColorProperty, "ActiveColor");
                stackLayout2.Children.Add(label8);

                grid.Children.Add(stackLayout2);
                frame2.Content = grid;
                frame.Content = frame2;
                obj.Content = frame;
                return obj;
            }
        }
    }
}
