/*
 * Builds in code the item template for loan tickets on the item-choice page. Each ticket becomes a
 * Frame holding a vertical stack of labels bound to LoanTicketVM properties. The bindings use
 * nameof, so renaming a property there breaks the build here instead of silently breaking the
 * binding. The amount is shown as separate whole and fractional parts placed side by side.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

using drarotor.pawn.ViewModels.NewLoans;

namespace drarotor.pawn.Views.NewLoans
{
    [XamlFilePath("Views\\NewLoans\\Loan1ChoiceItemsPageView.xaml")]
    public partial class Loan1ChoiceItemsPageView : ContentPage
    {
        private static DataTemplate CreateLoanTicketTemplate()
        {
            // The factory delegate runs for each displayed item, so every ticket gets its own set
            // of labels.
            return new DataTemplate(() =>
            {
                // Labels carry only bindings; no font, colour or layout is set in this template.
                var secNumbLabel = new Label();
                secNumbLabel.SetBinding(Label.TextProperty, nameof(LoanTicketVM.SecNumb));

                var amountWholeLabel = new Label();
                amountWholeLabel.SetBinding(Label.TextProperty, nameof(LoanTicketVM.LoanreqAmountDisplayWholePart));

                var amountFractLabel = new Label();
                amountFractLabel.SetBinding(Label.TextProperty, nameof(LoanTicketVM.LoanreqAmountDisplayFractPart));

                // The horizontal stack keeps the whole and fractional parts of the amount on one
                // line.
                var amountLayout = new StackLayout
                {
                    Orientation = StackOrientation.Horizontal,
                    Children = { amountWholeLabel, amountFractLabel }
                };

                var storeDateLabel = new Label();
                storeDateLabel.SetBinding(Label.TextProperty, nameof(LoanTicketVM.ZbStoredate));

                var endDateLabel = new Label();
                endDateLabel.SetBinding(Label.TextProperty, nameof(LoanTicketVM.ZbStEndDate));

                var depositLabel = new Label();
                depositLabel.SetBinding(Label.TextProperty, nameof(LoanTicketVM.ZbXldepo));

                var identityLabel = new Label();
                identityLabel.SetBinding(Label.TextProperty, nameof(LoanTicketVM.Identity));

                var itemsLayout = new StackLayout();
                itemsLayout.SetBinding(BindableLayout.ItemsSourceProperty, nameof(LoanTicketVM.Items));

                return new Frame
                {
                    Content = new StackLayout
                    {
                        Children =
                        {
                            secNumbLabel,
                            amountLayout,
                            storeDateLabel,
                            endDateLabel,
                            depositLabel,
                            identityLabel,
                            itemsLayout
                        }
                    }
                };
            });
        }
    }
}
