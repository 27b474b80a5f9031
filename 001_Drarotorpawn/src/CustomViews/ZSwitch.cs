/*
 * Subclasses Switch without adding members; the empty constructor only runs the base constructor.
 */
using Xamarin.Forms;

namespace drarotor.pawn
{
    public class ZSwitch : Switch
    {
        #region initializing
        public ZSwitch()
        {

        }
        #endregion 
    }
}
