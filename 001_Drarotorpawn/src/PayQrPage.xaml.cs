/*
 * Shows, as a modal page, a QR image that ClientService builds for a ticket code and sum, or an
 * error frame if building fails. GenerateQr is separate from the constructor, so the image appears
 * only once a caller awaits it. Cancel closes the modal.
 */
using drarotor.pawn.Classes;
using drarotor.pawn.Services;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using System;
using System.Threading.Tasks;
using System.Linq;

namespace drarotor.pawn
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class PayQrPage : ContentPage
    {
        public PayQrPage()
        {
            InitializeComponent();
        }

        public async Task GenerateQr(string ticketCode, decimal sum)
        {
            try
            {
                var result = await ClientService.CreateQr(ticketCode, sum);

                // A null result leaves the page unchanged, with neither image nor error shown.
                if (result != null)
                {
                    if (result.IsSuccess)
                    {
                        // Strips a JPEG or PNG data-URI prefix so only bare base64 reaches
                        // Convert.FromBase64String.
                        var img = result.Image
                            .Replace("data:image/jpeg;base64,", string.Empty)
                            .Replace("data:image/png;base64,", string.Empty);

                        // The factory builds a new stream on each call, so the image can be read
                        // again.
                        var imageSource = ImageSource.FromStream(() =>
                        {
                            return new System.IO.MemoryStream(Convert.FromBase64String(img));
                        });

                        this._image.Source = imageSource;
                    }
                    else
                    {
                        this._errorFrame.IsVisible = true;
                        // Shows the first server message, or the fixed text when there is none.
                        this._errorLabel.Text = result.Messages?.FirstOrDefault() ?? "Ошибка при формировании QR кода";
                    }
                }
            }
            catch (Exception)
            {
                this._errorFrame.IsVisible = true;
                this._errorLabel.Text = "Ошибка при формировании QR кода";
            }
        }

        async void _cancelButton_Clicked(System.Object sender, System.EventArgs e)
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
