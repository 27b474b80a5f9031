/*
 * Subclasses ListView without adding members; the empty constructor only runs the base
 * constructor.
 */
using Xamarin.Forms;


namespace drarotor.pawn
{
    public class ZListView : ListView
    {
        public ZListView()
        {
        }
    }
}
