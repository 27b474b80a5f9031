/*
 * Shows a page whose button sends the user to the app store through a platform-specific device
 * service.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using drarotor.pawn.Services;

namespace drarotor.pawn
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class UpdatePage : ContentPage
    {
        public UpdatePage()
        {
            InitializeComponent();
        }

        private void _updateButton_Clicked(object sender, object e)
        {
            // The platform implementation is looked up on each click, so each platform must
            // register IDeviceService.
            DependencyService.Get<IDeviceService>().OpenAppStore();
        }
    }
}
