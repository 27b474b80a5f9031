/*
 * Shows a web page at an address the caller passes in, and closes itself as a modal page. An
 * exception while popping is caught and handed to CommonFunctions.SendErrorMessageAsync inside the
 * async void handler.
 */
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using drarotor.pawn.Classes;

namespace drarotor.pawn
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class RateLombardPage : ContentPage
    {
        public RateLombardPage(string rateUrl)
        {
            InitializeComponent();

            _rateWebView.Source = rateUrl;
        }

        private async void _cancelButton_Clicked(object sender, EventArgs e)
        {
            try
            {
                await Navigation.PopModalAsync();
            }
            catch (Exception error)
            {
                await CommonFunctions.SendErrorMessageAsync(Navigation, error);
            }
        }
    }
}
