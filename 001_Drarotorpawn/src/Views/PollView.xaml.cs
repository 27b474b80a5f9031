/*
 * Code-behind for a modal page whose close handler pops the page off the modal stack and reports
 * any failure through a shared error helper.
 */
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using drarotor.pawn.Classes;
using drarotor.pawn.Dto;
using drarotor.pawn.Models;
using drarotor.pawn.ViewModels;

namespace drarotor.pawn.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class PollView : ContentPage
    {
        public PollView()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Async void because it serves as an event handler, so the catch below must handle
        /// failures the caller cannot observe.
        /// </summary>
        private async void HandleOnCloseClickedAsync(object sender, object e)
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
