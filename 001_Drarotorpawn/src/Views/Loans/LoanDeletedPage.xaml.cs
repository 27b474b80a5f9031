/*
 * Compiled XAML page whose only behavior is a tap handler that returns the user to the main page
 * through ModalHelper, passing any failure to CommonFunctions.SendErrorMessageAsync.
 */
using System;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using drarotor.pawn.Classes;

namespace drarotor.pawn.Views.Loans
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class LoanDeletedPage : ContentPage
    {
        public LoanDeletedPage()
        {
            InitializeComponent();
        }


        /// <summary>
        /// This is an async void event handler, so an exception escaping it could not be awaited by
        /// the caller; the catch below keeps navigation errors inside the page.
        /// </summary>
        private async void HandleOnMainPageTapped(object sender, EventArgs e)
        {
            try
            {
                await ModalHelper.NavigateToMainPage(Navigation, true);
            }
            catch(Exception ex)
            {
                await CommonFunctions.SendErrorMessageAsync(Navigation, ex);
            }
        }
    }
}
