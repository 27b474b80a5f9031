/*
 * Builds the per-row view for the ticket list, with each row's labels bound to properties of the
 * TicketView item it displays. Taps on the profit label and on the pay marker send that same item
 * to _showInfo and _showPay.
 */
using System;
using Xamarin.Forms; 

using drarotor.pawn.ViewModels;

namespace drarotor.pawn
{
    public partial class TicketListView : ContentView, ISlideControl, IDisposable
    {

        #region Layout

        private DataTemplate CreateTicketTemplate()
        {
            // The factory lambda runs once for each row the list creates, so every row gets its
            // own labels and gesture recognizers instead of sharing one instance.
            return new DataTemplate(() =>
            {
                var profitTap = new TapGestureRecognizer { Command = new Command<TicketView>(_showInfo) };
                // The "." path binds the parameter to the row's own binding context, so the
                // command receives the TicketView item. This matches Command<TicketView>.
                profitTap.SetBinding(TapGestureRecognizer.CommandParameterProperty, ".");

                var profit = new Label();
                profit.SetBinding(Label.TextProperty, nameof(TicketView.ProfitView));
                profit.GestureRecognizers.Add(profitTap);

                var loanHeader = new Label();
                loanHeader.SetBinding(Label.TextProperty, nameof(TicketView.LoanHeaderView));

                var payTap = new TapGestureRecognizer { Command = new Command<TicketView>(_showPay) };
                payTap.SetBinding(TapGestureRecognizer.CommandParameterProperty, ".");

                var payMarker = new StackLayout { Orientation = StackOrientation.Horizontal };
                // NeedPay hides the whole marker, including its tap handler, when the ticket has
                // nothing to pay.
                payMarker.SetBinding(VisualElement.IsVisibleProperty, nameof(TicketView.NeedPay));
                payMarker.GestureRecognizers.Add(payTap);

                var balance = new Label();
                balance.SetBinding(Label.TextProperty, nameof(TicketView.BalanceLoanView));

                var balanceCent = new Label();
                balanceCent.SetBinding(Label.TextProperty, nameof(TicketView.BalanceLoanViewCent));

                var profitAmount = new Label();
                profitAmount.SetBinding(Label.TextProperty, nameof(TicketView.ProfitAmView));
                // ActiveColor colours both parts of the profit amount and the marker box, so all
                // three stay the same colour.
                profitAmount.SetBinding(Label.TextColorProperty, nameof(TicketView.ActiveColor));

                var profitAmountCent = new Label();
                profitAmountCent.SetBinding(Label.TextProperty, nameof(TicketView.ProfitAmViewCent));
                profitAmountCent.SetBinding(Label.TextColorProperty, nameof(TicketView.ActiveColor));

                var activeMarker = new BoxView();
                activeMarker.SetBinding(BoxView.ColorProperty, nameof(TicketView.ActiveColor));

                // The balance labels sit inside payMarker, so they disappear with it and tapping
                // them also triggers the pay command.
                payMarker.Children.Add(balance);
                payMarker.Children.Add(balanceCent);

                var profitAmountRow = new StackLayout { Orientation = StackOrientation.Horizontal };
                profitAmountRow.Children.Add(profitAmount);
                profitAmountRow.Children.Add(profitAmountCent);
                profitAmountRow.Children.Add(activeMarker);

                // The root StackLayout uses the default vertical orientation, so the four parts
                // stack top to bottom in the order they are added.
                var root = new StackLayout();
                root.Children.Add(profit);
                root.Children.Add(loanHeader);
                root.Children.Add(payMarker);
                root.Children.Add(profitAmountRow);
                return root;
            });
        }
        #endregion

    }
}
