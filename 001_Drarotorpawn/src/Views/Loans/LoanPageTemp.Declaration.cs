using Rg.Plugins.Popup.Pages;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Xamarin.CommunityToolkit.Extensions;
using drarotor.pawn.Converters;

namespace drarotor.pawn
{
    public partial class LoanPageTemp : ContentPage
    {
    }
}
