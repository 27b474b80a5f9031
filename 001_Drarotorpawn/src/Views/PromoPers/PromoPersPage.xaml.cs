/*
 * Closes this modal page when its cancel button is clicked, passing any exception from closing to
 * a shared error helper along with the page's navigation.
 */
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using drarotor.pawn.Classes;

namespace drarotor.pawn.Views.PromoPers
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class PromoPersPage : ContentPage
    {
        public PromoPersPage()
        {
            InitializeComponent();
        }
        private void _cancelButton_Clicked(object sender, EventArgs e)
        {
            // Not awaited, so the click handler returns at once; exceptions from closing are
            // caught inside the async method instead.
            CancelClickAsync();
        }

        private async void CancelClickAsync()
        {
            try
            {
                await Navigation.PopModalAsync();
            }
            catch (Exception ex)
            {
                await CommonFunctions.SendErrorMessageAsync(Navigation, ex);
            }
        }
    }
}
