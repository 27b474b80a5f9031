/*
 * Shows one caller-supplied message on its label, set once right after the XAML loads.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace drarotor.pawn
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ServerClosePage : ContentPage
    {
        public ServerClosePage(string message)
        {
            InitializeComponent();

            _messageLabel.Text = message;
        }
    }
}
