using Xamarin.Forms;
using Xamarin.CommunityToolkit;
using Xamarin.Forms.Xaml;
using drarotor.pawn.Views.Client;
using drarotor.pawn.Views.Orders;
using RestSharp;
using Newtonsoft.Json;
using drarotor.pawn.Dto;
using drarotor.pawn;
using Xamarin.Essentials;

namespace drarotor.pawn
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class LoanPageTemp : ContentPage
    {
    }
}
