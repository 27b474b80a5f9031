/*
 * A Label subclass that adds nothing beyond an empty constructor.
 */
using Xamarin.Forms;

namespace drarotor.pawn
{
    public class ZLabel : Label
    {
        public ZLabel() { }
    }
}
