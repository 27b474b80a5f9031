using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using drarotor.pawn.Dto;
using drarotor.pawn.Services;

namespace drarotor.pawn
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class LoanPage : ContentPage
    {
    }
}
