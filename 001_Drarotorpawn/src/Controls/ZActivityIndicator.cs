/*
 * An ActivityIndicator that uses a fixed hex color at double scale on iOS, and default scale
 * elsewhere.
 */
using Xamarin.Forms;

namespace drarotor.pawn
{
    public class ZActivityIndicator : ActivityIndicator
    {
        public ZActivityIndicator()
        {
            if (Device.RuntimePlatform == Device.iOS)
            {
                Color = Color.FromHex("#E21A1A");
                Scale = 2;
            }
            else
            {
                Scale = 1;
            }
        }
    }
}
