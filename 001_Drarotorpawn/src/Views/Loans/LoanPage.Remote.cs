/*
 * Handles the loan list page's search and go buttons, in a local or remote mode fixed at
 * construction. Go opens a loan-creation page for the first selected ticket of the bound view
 * model, then clears all selections. Search shows a popup and, when it returns a ticket, binds a
 * fresh view model filtered by it. Each handler disables the clicked button while it runs and
 * re-enables it at the end.
 */
using Rg.Plugins.Popup.Extensions;
using System;
using System.Diagnostics;
using System.Linq;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using drarotor.pawn.ViewModels.Loans;
using drarotor.pawn.Views.PopupPages;
using drarotor.pawn.Views.RemoteControl;

namespace drarotor.pawn
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class LoanPage : ContentPage
    {
        /// <summary>
        /// Chooses the remote page and view model types in both handlers.
        /// </summary>
        private bool isRemote = false;
        public LoanPage(bool isR)
        {
            isRemote = isR;
            InitializeComponent();
            ButtonSearch.Clicked += ButtonSearch_Clicked;
            ButtonGo.Clicked += ButtonGo_Clicked;
            Debug.WriteLine($"{nameof(LoanPage)}");
		}

        private async void ButtonGo_Clicked(object sender, EventArgs e)
        {
            if (sender is Button button)
                button.IsEnabled = false;
            var db1 = (this.BindingContext as LoanPageViewModel)?.CollectionViewItems;
            if (db1 != null)
            {
                var db = db1.FirstOrDefault(x => x.IsSelect);
                // Only the first selected item is passed on, but every selected item is collected
                // so all selections can be cleared after navigation.
                var db2 = db1.Where(x => x.IsSelect).ToList();
                if (db != null)
                {
                    if (!isRemote)
                        await Navigation.PushAsync(new CreateLoanPage(db));
                    else
                        await Navigation.PushAsync(new RemCreateLoanPage(db));

                    foreach (var item in db2)
                    {
                        // Each item is matched by Guid in the bound view model's current
                        // collection before being deselected.
                        var d = (this.BindingContext as LoanPageViewModel)?.CollectionViewItems.FirstOrDefault(x => x.Guid == item.Guid);
                        if (d != null)
                            d.IsSelect = false;
                    }

                    // The select-all control is reset to its initial look because no item stays
                    // selected.
                    ButtonSelect.Text = "Выбрать всё";
                    ImageSelect.Source = "box.png";
                }
                else
                    migFrameMessage.ShowMessage("Выберите залоговый билет!", "", drarotor.pawn.Models.MessageType.Info, true);
            }
            if (sender is Button button1)
                button1.IsEnabled = true;
        }

        private async void ButtonSearch_Clicked(object sender, EventArgs e)
        {
            if (sender is Button button)
                button.IsEnabled = false;
            var db3 = await Navigation.ShowPopupAsync(new FindLoanPage());
            if (db3 is ZTicketPawn ticketPawn)
            {
                LoanPageViewModel viewModel = new LoanPageViewModel();
                if (isRemote)
                    viewModel = new RemLoanPageViewModel();
                viewModel.SearchLoad(ticketPawn);
                // Waits a fixed 300 ms before the result count is read.
                await Task.Delay(300);
                if (viewModel.CollectionViewItems.Count == 0)
                {
                    migFrameMessage.ShowMessage("Не найдено!", "", drarotor.pawn.Models.MessageType.InfoBlue, true);
                    // On no match, the full list from the current binding context is shown instead
                    // of an empty one.
                    viewModel.CollectionViewItems = (BindingContext as LoanPageViewModel)?.CollectionViewItemsAll;
                }
                else
                    migFrameMessage.ShowMessage("Выбран залоговый билет!", "Для просмотра его номенклатуру, удалите условия поиска.", drarotor.pawn.Models.MessageType.InfoBlue, true);
                BindingContext = viewModel;
            }
            if (sender is Button button1)
                button1.IsEnabled = true;
        }
    }
}
