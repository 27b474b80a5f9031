/*
 * Builds the app's main screen: five pages stacked in one container, switched by a bottom bar of
 * five buttons whose order matches the page order. A button tap finds its index, highlights that
 * button and slides the old page out while the new one slides in from the side given by the index
 * order. The public Goto methods set a flag on the shared ClientService.Data and then act as a tap
 * on the matching button. Data loads when the page appears and retries until it succeeds, and the
 * map is centered on the pawn for the first ticket that has a matching pawn.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using drarotor.pawn.Classes;
using drarotor.pawn.Services;

namespace drarotor.pawn
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class MainPage : ContentPage, IDisposable
    {
        /// <summary>
        /// Index-aligned with _buttons: the button at position i opens the page at position i.
        /// </summary>
        private View[] _pages;
        private ZClickControl[] _buttons;
        private int _currentIndex;
        private Color _activeColor;
        private Color _textColor;

        private MapView _mapView;
        private CalculatorView _calculatorView;

        /// <summary>
        /// Stays true until the first call to ClientService.GetAllData that returns true, so a load
        /// that fails is tried again on the next appearance.
        /// </summary>
        private bool _isFirst;

        public MainPage()
        {
            _isFirst = true;

            InitializeComponent();

            _activeColor = App.ActiveColor;
            _textColor = App.TextColor;

            _mapView = new MapView();
            _calculatorView = new CalculatorView();

            // create all pages only here
            _pages = new View[]{
                new ProfileView(),
               _calculatorView,
                new TicketListView(),
               _mapView,
                new ActionInfoView()
            };

            _buttons = new ZClickControl[]{
                _profileButton,
                _calculatorButton,
                _ticketButton,
                _pawnButton,
                _actionButton
            };

            _currentIndex = 0;

            // add all pages to main container
            _content.Children.Add(_pages[0]);
            _content.Children.Add(_pages[1]);
            _content.Children.Add(_pages[2]);
            _content.Children.Add(_pages[3]);
            _content.Children.Add(_pages[4]);

            // Pages other than the first start far to the left, off screen, until _change
            // positions them for their first slide.
            _pages[1].TranslationX = -2000;
            _pages[2].TranslationX = -2000;
            _pages[3].TranslationX = -2000;
            _pages[4].TranslationX = -2000;

            _setActiveButton(_currentIndex);

            // Added pages sit above the shadow, so the shadow is raised back on top of them.
            _content.RaiseChild(_shadow);

            // A reload message from ProfileView forces a full load, because RefreshData is called
            // with checkFirst false.
            MessagingCenter.Subscribe<ProfileView, string>(this, Config.ReloadDataMessage, async (sender, message) =>
            {
                await RefreshData();
            });

            BindingContext = ClientService.Data;
        }

        public void Dispose()
        {
            MessagingCenter.Unsubscribe<ProfileView, string>(this, Config.ReloadDataMessage);
        }

        public void GoToTickets()
        {
            // Flags are set before the simulated tap so they are in place when the target page's
            // Show runs; if that page is already current, only the flag changes.
            ClientService.Data.IsArch = false;
            ZClickControl_TappedOrClickEvent(_ticketButton, new EventArgs());
        }

        public void GotoPawns()
        {
            ZClickControl_TappedOrClickEvent(_pawnButton, new EventArgs());
        }
        public void GotoAcions()
        {
            ClientService.Data.IsSpec = true;
            ZClickControl_TappedOrClickEvent(_actionButton, new EventArgs());
        }

        public void GotoNotification()
        {
            ClientService.Data.IsSpec = false;
            ZClickControl_TappedOrClickEvent(_actionButton, new EventArgs());
        }

        public void GotoCalculatorJewelry()
        {
            ClientService.Data.IsCalculatorJewelry = true;
            ZClickControl_TappedOrClickEvent(_calculatorButton, new EventArgs());
        }
        public void GotoCalculatorTech()
        {
            ClientService.Data.IsCalculatorJewelry = false;
            ZClickControl_TappedOrClickEvent(_calculatorButton, new EventArgs());
        }

        private void _setActiveButton(int index)
        {
            for (int i = 0; i < _buttons.Length; i++)
            {
                // Each button is expected to hold a Label as its icon; the first Label child is
                // the one that gets recolored and scaled.
                Label labIcon = _buttons[i].Children.FirstOrDefault(t => t is Label) as Label;
                if (i == index)
                {
                    labIcon.TextColor = _activeColor;
                    labIcon.ScaleTo(1.2, 100);
                }
                else
                {
                    labIcon.TextColor = _textColor;
                    labIcon.ScaleTo(1, 100);
                }
            }
        }

        /// <summary>
        /// Each page is expected to implement ISlideControl, since Hide and Show are called through
        /// that cast.
        /// </summary>
        private void _change(int newCurrentIndex)
        {
            View oPage = _pages[_currentIndex];
            View newPage = _pages[newCurrentIndex];

            (oPage as ISlideControl).Hide();
            (newPage as ISlideControl).Show();

            // Direction follows the index order: going from 3 to 1 starts page 1 at -Width and
            // moves page 3 to +Width, so it slides rightward; going from 1 to 3 mirrors this.
            if (_currentIndex > newCurrentIndex)
            {
                _currentIndex = newCurrentIndex;
                newPage.TranslationX = -_content.Width;
                newPage.IsVisible = true;

                // The animation tasks are not awaited, so the method returns while both 100 ms
                // slides are still running.
                Task.WhenAll(
                        newPage.TranslateTo(0, 0, 100),
                        oPage.TranslateTo(_content.Width, 0, 100)
                    );
            }
            else
            {
                _currentIndex = newCurrentIndex;
                newPage.TranslationX = _content.Width;
                newPage.IsVisible = true;

                Task.WhenAll(
                    newPage.TranslateTo(0, 0, 100),
                    oPage.TranslateTo(-_content.Width, 0, 100)
                );
            }
        }

        /// <summary>
        /// Finds the sender in _buttons by reference; a sender that is not a button leaves index at
        /// 0 and opens the first page.
        /// </summary>
        private void ZClickControl_TappedOrClickEvent(object sender, EventArgs e)
        {
            _bottomTab.IsEnabled = false;
            int index = 0;
            for (int i = 0; i < _buttons.Length; i++)
            {
                if (_buttons[i] == sender)
                {
                    index = i;
                    break;
                }
            }

            if (_currentIndex != index)
            {
                _setActiveButton(index);
                _change(index);
            }
            _bottomTab.IsEnabled = true;
        }

        /// <summary>
        /// Checks tickets in collection order and returns the span of the first one whose LCode
        /// equals a pawn's Code; null for a null or empty list or when no ticket matches.
        /// </summary>
        private Xamarin.Forms.Maps.MapSpan _getMapSpan(System.Collections.ObjectModel.ObservableCollection<ViewModels.TicketView> tickets)
        {
            if (tickets != null && tickets.Count > 0)
            {
                foreach (var ticket in tickets)
                {
                    var pawn = ClientService.Data.Pawns.FirstOrDefault(p => p.Code == ticket.LCode);
                    if (pawn != null)
                    {
                        return _getMapSpanFromPawn(pawn);
                    }
                }
            }
            return null;
        }

        private Xamarin.Forms.Maps.MapSpan _getMapSpanFromPawn(ViewModels.PawnView pawn)
        {
            if (pawn != null)
            {
                // Centers on the pawn's latitude and longitude with a 400 meter radius.
                return Xamarin.Forms.Maps.MapSpan.FromCenterAndRadius(
                   new Xamarin.Forms.Maps.Position(pawn.Lat, pawn.Lon), Xamarin.Forms.Maps.Distance.FromMeters(400));
            }
            return null;
        }

        private async void ContentPage_Appearing(object sender, EventArgs e)
        {
            await RefreshData(true);
        }

        public async Task RefreshData(bool checkFirst = false)
        {
            // Retries without limit: each exception is reported through SendErrorMessageAsync,
            // whose returned task and the task inside it are both awaited before the next attempt.
            while (true)
            {
                try
                {
                    await _getAllData(checkFirst);
                    break;
                }
                catch (Exception ex)
                {
                    await await Classes.CommonFunctions.SendErrorMessageAsync(null, ex);
                }
            }
        }

        protected async Task<bool> _getAllData(bool checkFirst)
        {
            // With checkFirst true, as on appearing, a full load runs only until one has
            // succeeded; after that only the partner loan check runs. With checkFirst false the
            // full load always runs.
            if (_isFirst || !checkFirst)
            {
                if (!await ClientService.GetAllData())
                {
                    Classes.CommonFunctions.SendServerErrorMessage();
                }
                else
                {
                    _isFirst = false;
                }

                // устнавливаем центр для карты
                if (ClientService.Data.Pawns != null && ClientService.Data.TicketSet != null)
                {
                    var findMapSpan = _getMapSpan(ClientService.Data.TicketSet.ActiveTickets);
                    if (findMapSpan == null)
                    {
                        // Fallback order: active tickets, then archive tickets, then the first
                        // pawn in the list; the map is left unchanged if all three give null.
                        findMapSpan = _getMapSpan(ClientService.Data.TicketSet.ArchiveTickets);
                    }

                    if (findMapSpan == null)
                    {
                        findMapSpan = _getMapSpanFromPawn(ClientService.Data.Pawns.FirstOrDefault());
                    }

                    if (findMapSpan != null)
                    {
                        _mapView.SetMapSan(findMapSpan);
                    }
                }
            }
            else
            {
                // проверка новых договоров партнера
                await ClientService.CheckPartnerNotSignedLoans();
            }
            return true;
        }

        protected override bool OnBackButtonPressed()
        {
            // The current page handles Back first; only when it does not, and another page is
            // shown, does Back return to the first page.
            bool handled = (_pages[_currentIndex] as ISlideControl).CancelBackButtonPress();
            if (!handled && _currentIndex != 0)
            {
                // Passing _pages[0] rather than a button works because a sender not found in
                // _buttons resolves to index 0.
                ZClickControl_TappedOrClickEvent(_pages[0], new EventArgs());
                handled = true;
            }
            return handled;
        }
    }
}
