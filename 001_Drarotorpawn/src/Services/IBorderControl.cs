/*
 * Border styling a bordered control exposes: color, background, corner radius, width and padding.
 */
using Xamarin.Forms;

namespace drarotor.pawn
{
    public interface IBorderControl
    {
        Color BorderColor { get; set; }
        Color BorderBackgroundColor { get; set; }
        double CornerRadius { get; set; }
        double BorderWidth { get; set; }
        Thickness Padding { get; set; }
    }
}
