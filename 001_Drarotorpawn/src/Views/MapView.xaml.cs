/*
 * Shows pawn locations on a map and lets the user pick one by tapping a pin or by searching a
 * list. A pin tap finds the pawn whose code equals the pin label, stores it in _selectedPawn and
 * opens the bottom panel, and the rate button later reads that field. The search list comes from
 * ClientService.Data.Pawns and is re-filtered on each text change. Choosing a list item zooms the
 * map to that pawn.
 */
using Rg.Plugins.Popup.Extensions;
using System;
using System.Linq;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Maps;
using Xamarin.Forms.Xaml;
using drarotor.pawn.Classes;
using drarotor.pawn.Services;
using drarotor.pawn.ViewModels;

namespace drarotor.pawn
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class MapView : ContentView, ISlideControl
    {
        /// <summary>
        /// Set only by a pin tap and never cleared, so rating acts on the last tapped pawn.
        /// </summary>
        PawnView _selectedPawn;

        public MapView()
        {
            InitializeComponent();
        }

        public void Hide()
        {
            _bottomControl.Hide();
            _searchControl.Hide();
        }

        public bool CancelBackButtonPress()
        {
            // Returning true consumes the back press by closing the open panels instead of leaving
            // the view.
            if (_bottomControl.IsVisible || _searchControl.IsVisible)
            {
                _bottomControl.Hide();
                _searchControl.Hide();
                return true;
            }
            return false;
        }

        public void SetMapSan(MapSpan span)
        {
            _mapControl.MoveToRegion(span);
        }

        public void Show()
        {

        }
        private void Pin_MarkerClicked(object sender, PinClickedEventArgs e)
        {
            // Suppresses the default info window, because details appear in the bottom panel.
            e.HideInfoWindow = true;
            Pin pin = sender as Pin;

            PawnView pv = ClientService.Data.Pawns.FirstOrDefault(p => p.Code == pin.Label);
            if (pv != null)
            {
                _selectedPawn = pv;
                _bottomControl.BindingContext = pv;
                _bottomControl.Show();
            }
        }

        private void _searchButton_TappedOrClickEvent(object sender, EventArgs e)
        {

            // Assigned only on first open; later opens keep the list from the last search text.
            if (_pawnCollection.ItemsSource == null)
            {
                _pawnCollection.ItemsSource = ClientService.Data.Pawns;
            }

            _pawnCollection.ScrollTo(0, -1);
            _searchControl.Show();

        }

        private void _searchEntry_TextChanged(object sender, TextChangedEventArgs e)
        {
            // Matching ignores case; e.g. "main" matches an address containing "Main". Empty or
            // whitespace-only text restores the full list.
            string sp = _searchEntry.Text?.ToLower().Trim();
            if (sp?.Length > 0)
            {
                _pawnCollection.ItemsSource = ClientService.Data.Pawns.Where(p => p.Address.ToLower().Contains(sp) || p.CityName.ToLower().Contains(sp));
            }
            else
            {
                _pawnCollection.ItemsSource = ClientService.Data.Pawns;
            }
            _pawnCollection.ScrollTo(0, -1);

        }

        private void ZClickControl_TappedOrClickEvent(object sender, object e)
        {
            PawnView pv = (sender as ZClickControl)?.CommandParam as PawnView;
            if (pv != null)
            {
                SetMapSan(MapSpan.FromCenterAndRadius(new Position(pv.Lat, pv.Lon), Distance.FromMeters(400)));
                _searchControl.Hide();
            }
        }

        async private void _rateButton_Clicked(object sender, EventArgs e)
        {
            try
            {
                // Does nothing unless a pawn with a rate URL was selected.
                if (_selectedPawn != null && !String.IsNullOrEmpty(_selectedPawn.RateUrl))
                {
                    RateLombardPage rlp = new RateLombardPage(_selectedPawn.RateUrl);
                    await this.Navigation.PushModalAsync(rlp);
                }
            }
            catch (Exception ex)
            {
                // Errors are reported here, since an async void handler cannot return them to its
                // caller.
                await CommonFunctions.SendErrorMessageAsync(this.Navigation, ex);
            }

        }
    }
}
