using System;
using System.Diagnostics;
using Xamarin.CommunityToolkit.UI.Views;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using drarotor.pawn.ViewModels;

namespace drarotor.pawn
{
    [DebuggerDisplay("{GetType().FullName} [{GetHashCode()}]")]
    public partial class TicketListView : ContentView, ISlideControl, IDisposable
    {
    }
}
