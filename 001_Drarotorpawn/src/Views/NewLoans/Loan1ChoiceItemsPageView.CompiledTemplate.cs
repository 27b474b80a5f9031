/*
 * Shows or hides the new-loan choice section depending on whether the shared loan ticket already
 * holds items, then binds the page to that shared ticket view model. A private builder assembles
 * one loan ticket in code as a two-column grid: the ticket number and amount, repayment and
 * storage dates, the deposit and identity, a separator, and a bound list of items, each drawn by
 * LoadLoanTicketItemTemplate. Converters and colours are looked up through FindStaticResource,
 * which checks page resources before application resources.
 */
using Rg.Plugins.Popup.Services;
using Xamarin.Forms;
using Xamarin.Essentials;
using Xamarin.Forms.Xaml;
using drarotor.pawn.Views.NewLoans;
using Drarotor.Pawn.Common.Model;
using System.Text.Json;
using drarotor.pawn.Dto;
using drarotor.pawn.ViewModels.NewLoans;
using drarotor.pawn.Services.AddTransactions;

namespace drarotor.pawn.Views.NewLoans
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class Loan1ChoiceItemsPageView : ContentPage
    {
        public Loan1ChoiceItemsPageView()
        {
            // Must run first: it creates uc_WhatNewLoanStackLayout and the page resources that the
            // lines below and the template builder use.
            InitializeComponent();

            
            // True when there is no ticket, no item list or an empty list. The checks
            // short-circuit, so Items is never read on a null ticket. For example, a ticket
            // holding 3 items gives false, so the section is hidden and disabled.
            var ci = (TicketHelper.LoanTicketVM == null) || (TicketHelper.LoanTicketVM.Items == null) ||
                (TicketHelper.LoanTicketVM.Items.Count == 0); 

           uc_WhatNewLoanStackLayout.IsEnabled = ci;
           uc_WhatNewLoanStackLayout.IsVisible = ci;

             
            // Can be null when no ticket exists yet, and then the bindings on this page have no
            // source.
            BindingContext = TicketHelper.LoanTicketVM;

        }

        /// <summary>
        /// Returns object so it can serve as a DataTemplate factory. Each call builds a fresh grid
        /// whose bindings resolve against the binding context it is given.
        /// </summary>
        private object LoadLoanTicketTemplate()
        {
            var textColor = Color.FromRgb(33, 33, 36);

            var grid = new Grid
            {
                ColumnSpacing = 0,
                RowSpacing = 0
            };
            grid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });
            grid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });
            // Content goes in rows 0, 2, 4, 6 and 10. Rows 1, 3, 5, 7 and 9 are fixed gaps, and
            // row 8, one unit high, holds the separator line.
            var rowHeights = new[]
            {
                GridLength.Auto, new GridLength(6), GridLength.Auto, new GridLength(2), GridLength.Auto,
                new GridLength(6), GridLength.Auto, new GridLength(6), new GridLength(1), new GridLength(5),
                GridLength.Auto
            };
            foreach (var height in rowHeights)
                grid.RowDefinitions.Add(new RowDefinition { Height = height });

            var secNumbLabel = new Label
            {
                FontSize = 12,
                FontFamily = "Montserrat-Bold",
                TextColor = textColor
            };
            Grid.SetRow(secNumbLabel, 0);
            Grid.SetColumn(secNumbLabel, 0);
            secNumbLabel.SetBinding(Label.TextProperty, "SecNumb");
            grid.Children.Add(secNumbLabel);

            // Right-aligned in column 1 with zero spacing, so the whole and fractional parts of
            // the amount read as one number.
            var amountStackLayout = new StackLayout
            {
                Orientation = StackOrientation.Horizontal,
                HorizontalOptions = LayoutOptions.End,
                Spacing = 0
            };
            Grid.SetRow(amountStackLayout, 0);
            Grid.SetColumn(amountStackLayout, 1);

            var wholePartLabel = new Label
            {
                FontSize = 12,
                Margin = new Thickness(0),
                FontFamily = "Montserrat-Bold",
                TextColor = textColor
            };
            wholePartLabel.SetBinding(Label.TextProperty, "LoanreqAmountDisplayWholePart");
            amountStackLayout.Children.Add(wholePartLabel);

            var fractPartLabel = new Label
            {
                FontSize = 12,
                Margin = new Thickness(0),
                FontFamily = "Montserrat-Bold",
                TextColor = textColor
            };
            fractPartLabel.SetBinding(Label.TextProperty, "LoanreqAmountDisplayFractPart");
            amountStackLayout.Children.Add(fractPartLabel);
            grid.Children.Add(amountStackLayout);

            // The captions in row 2 sit 2 units above the dates they label in row 4.
            var repaymentCaptionLabel = new Label
            {
                VerticalTextAlignment = TextAlignment.End,
                Text = "дата погашения",
                FontSize = 11,
                TextColor = textColor
            };
            Grid.SetRow(repaymentCaptionLabel, 2);
            Grid.SetColumn(repaymentCaptionLabel, 0);
            grid.Children.Add(repaymentCaptionLabel);

            var storageCaptionLabel = new Label
            {
                VerticalTextAlignment = TextAlignment.End,
                HorizontalOptions = LayoutOptions.End,
                Text = "срок хранения",
                FontSize = 11,
                TextColor = textColor
            };
            Grid.SetRow(storageCaptionLabel, 2);
            Grid.SetColumn(storageCaptionLabel, 1);
            grid.Children.Add(storageCaptionLabel);

            var storeDateLabel = new Label
            {
                FontSize = 13,
                FontFamily = "Montserrat-Regular",
                TextColor = textColor
            };
            Grid.SetRow(storeDateLabel, 4);
            Grid.SetColumn(storeDateLabel, 0);
            // The converter cast fails if the key is missing from both dictionaries or maps to
            // something that is not a converter.
            storeDateLabel.SetBinding(Label.TextProperty,
                new Binding("ZbStoredate", converter: (IValueConverter)FindStaticResource("dateTimeShortConverter")));
            grid.Children.Add(storeDateLabel);

            var endDateLabel = new Label
            {
                HorizontalOptions = LayoutOptions.End,
                FontSize = 13,
                FontFamily = "Montserrat-Regular",
                TextColor = (Color)FindStaticResource("_activeColor")
            };
            Grid.SetRow(endDateLabel, 4);
            Grid.SetColumn(endDateLabel, 1);
            endDateLabel.SetBinding(Label.TextProperty,
                new Binding("ZbStEndDate", converter: (IValueConverter)FindStaticResource("dateTimeShortConverter")));
            grid.Children.Add(endDateLabel);

            var depositStackLayout = new StackLayout
            {
                Orientation = StackOrientation.Horizontal
            };
            Grid.SetRow(depositStackLayout, 6);
            // Spans both columns, so the deposit and identity texts use the full width.
            Grid.SetColumnSpan(depositStackLayout, 2);

            var depositLabel = new Label
            {
                VerticalTextAlignment = TextAlignment.Start,
                FontSize = 11
            };
            depositLabel.SetBinding(Label.TextProperty, "ZbXldepo");
            depositStackLayout.Children.Add(depositLabel);

            var identityLabel = new Label
            {
                VerticalTextAlignment = TextAlignment.Start,
                FontSize = 11
            };
            identityLabel.SetBinding(Label.TextProperty, "Identity");
            depositStackLayout.Children.Add(identityLabel);
            grid.Children.Add(depositStackLayout);

            // Drawn in the 1-unit row 8, this faint gray frame shows as a thin divider.
            var separatorFrame = new Frame
            {
                BackgroundColor = Color.Gray,
                Opacity = 0.2
            };
            Grid.SetRow(separatorFrame, 8);
            Grid.SetColumnSpan(separatorFrame, 2);
            grid.Children.Add(separatorFrame);

            var itemsStackLayout = new StackLayout
            {
                Margin = new Thickness(0, 0, 0, 0),
                Orientation = StackOrientation.Vertical
            };
            Grid.SetRow(itemsStackLayout, 10);
            Grid.SetColumnSpan(itemsStackLayout, 2);
            // Every entry in the bound Items collection gets its own child view, built by
            // LoadLoanTicketItemTemplate.
            itemsStackLayout.SetBinding(BindableLayout.ItemsSourceProperty, "Items");
            BindableLayout.SetItemTemplate(itemsStackLayout, new DataTemplate(LoadLoanTicketItemTemplate));
            grid.Children.Add(itemsStackLayout);

            return grid;
        }

        /// <summary>
        /// Checks the page's own resources first, so a page-level key overrides an
        /// application-level key with the same name.
        /// </summary>
        private object FindStaticResource(string key)
        {
            if (Resources != null && Resources.TryGetValue(key, out var value))
                return value;
            // This is reached only when the page has no such key. The dictionary indexer throws if
            // the application lacks it too.
            return Application.Current.Resources[key];
        }
    }
}
