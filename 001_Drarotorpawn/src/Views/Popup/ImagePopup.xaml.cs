/*
 * Shows an image in a popup page and lets the user close it or turn the image in quarter turns.
 * Closing removes this page from the popup stack, and each rotate handler changes the image's
 * rotation by 90 degrees.
 */
using System;
using Rg.Plugins.Popup.Extensions;
using Rg.Plugins.Popup.Pages;
using Xamarin.CommunityToolkit.Helpers;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace drarotor.pawn
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ImagePopup : PopupPage
    {
        /// <summary>
        /// Leaves BindingContext unset, so XAML bindings have no image source to show.
        /// </summary>
        public ImagePopup()
        {
            InitializeComponent();
        }

        public ImagePopup(ImageSource imageSource)
        {
            InitializeComponent();
            this.BindingContext = new ViewModels.Popup.ImagePopupViewModel(imageSource);
        }

        async void HandleOnCloseClickedAsync(object sender, Object e)
        {
            try
            {
                await Navigation.RemovePopupPageAsync(this, true);
            }
            catch (Exception ex)
            {
                // A failed close is handed to the shared error routine with this page's
                // Navigation.
                await Classes.CommonFunctions.SendErrorMessageAsync(Navigation, ex, null);
            }
        }

        void HandleOnRotateLeftTapped(object sender, EventArgs e)
        {
            // The subtraction updates Rotation before RotateTo receives the result, so a rotation
            // of 0 becomes -90.
            Image.RotateTo(Image.Rotation -= 90);
        }

        void HandleOnRotateRightTapped(object sender, EventArgs e)
        {
            Image.RotateTo(Image.Rotation += 90);
        }
    }
}
