/*
 * Gives the page a parameterless constructor that does nothing but load its compiled XAML layout.
 */
using System.Net.Http;
using Xamarin.CommunityToolkit.Extensions;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using drarotor.pawn.Dto;
using drarotor.pawn.Enums;
using drarotor.pawn.Models;
using drarotor.pawn.Services;
using drarotor.pawn.ViewModels.Products;
using drarotor.pawn.Views.Authentification;
using drarotor.pawn.Views.Profile.Authorization;

namespace drarotor.pawn
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class LoanConfirmPage : ContentPage
    {
        public LoanConfirmPage()
        {
            // InitializeComponent creates the controls declared in the XAML, so any named element
            // stays null until this call has run.
            InitializeComponent();
        }
    }
}
