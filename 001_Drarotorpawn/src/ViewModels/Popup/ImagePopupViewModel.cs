/*
 * Holds one image source for a popup; the constructor sets it silently, and later replacements
 * raise a change notification named Image.
 */
using Xamarin.Forms;

namespace drarotor.pawn.ViewModels.Popup
{
	public class ImagePopupViewModel: ViewModelBase
    {
        private ImageSource _image;

        public ImagePopupViewModel(ImageSource image)
        {
            _image = image;
        }

        public ImageSource Image
        {
            get => _image;
            set
            {
                _image = value;
                OnPropertyChanged("Image");
            }
        }
    }
}
