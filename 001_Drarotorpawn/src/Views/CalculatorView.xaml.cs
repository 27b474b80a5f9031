/*
 * Shows one of two loan calculator web pages, jewelry or technology, inside a tabbed view and
 * keeps each embedded page locked to its own landing address. Each WebView gets its source once,
 * on first demand from Show or a tab button, and the shared loader spins until that view's
 * Navigated handler has run script that strips the site's header, footer and other blocks. Only
 * then is the matching loaded flag set and the view made visible. The chosen tab is kept in
 * ClientService.Data so Show restores it, and the tech view hands PDF links to the system
 * launcher.
 */
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Xamarin.Essentials;

using drarotor.pawn.Classes;
using drarotor.pawn.Services;

namespace drarotor.pawn
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class CalculatorView : ContentView, ISlideControl
    {
        //Variables
        private bool _jewelryIsLoaded = false;
        /// <summary>
        /// Loaded flags become true only after the page's clean-up script has finished, so a
        /// half-styled page is never shown; they never go back to false.
        /// </summary>
        private bool _techIsLoaded = false;
        /// <summary>
        /// Fixed landing page for the jewelry view; the Navigating handler compares requested URLs
        /// to it by exact string match.
        /// </summary>
        private const string _jewelryUrl = "https://pawnlender.example/loan-secured-by-jewelry/?utm_source=mobile&utm_medium=tab&utm_content=landingjewelry";
        /// <summary>
        /// Fixed landing page for the tech view, checked the same exact way by its Navigating
        /// handler.
        /// </summary>
        private const string _techUrl = "https://pawnlender.example/tech/?utm_source=mobile&utm_medium=tab&utm_content=landingtech";

        public CalculatorView()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Nothing to pause on hiding; the web views keep their loaded pages for the next Show.
        /// </summary>
        public void Hide() { }

        /// <summary>
        /// Starts the jewelry page loading on every Show, even when the tech tab is the chosen one.
        /// </summary>
        public void Show()
        {
            //Load based on already loaded services
            _setWebViewSourceIfNull(_jewelryWebView, _jewelryUrl);

            if (ClientService.Data.IsCalculatorTech)
            {
                _setWebViewSourceIfNull(_techWebView, _techUrl);
                _techWebView.IsVisible = _techIsLoaded;
                _jewelryWebView.IsVisible = false;
            }

            // This block runs after the tech block, so when both flags are true the jewelry view
            // is the one left visible; when neither is true, visibility is left unchanged.
            if (ClientService.Data.IsCalculatorJewelry)
            {
                _techWebView.IsVisible = false;
                _jewelryWebView.IsVisible = _jewelryIsLoaded;
            }
        }

        /// <summary>
        /// Returning false leaves the back press to the host.
        /// </summary>
        public bool CancelBackButtonPress() { return false; }

        /// <summary>
        /// On jewelry webview navigating event handler
        /// </summary>
        private void _jewelryWebView_Navigating(object sender, WebNavigatingEventArgs e)
        {
            // Any URL other than the exact landing page is cancelled, so links and redirects
            // inside the jewelry page go nowhere.
            if (e.Url != _jewelryUrl)
            {
                e.Cancel = true;
            }
        }

        /// <summary>
        /// On techwebview navigating event handler
        /// </summary>
        private async void _techWebView_Navigating(object sender, WebNavigatingEventArgs e)
        {
            if (e.Url.EndsWith(".PDF", StringComparison.OrdinalIgnoreCase))
            {
                // Cancel is set before the first await, while the event arguments are still being
                // read by the caller.
                e.Cancel = true;
                try
                {
                    // The PDF opens outside the app through the system handler for its URL.
                    await Launcher.OpenAsync(new Uri(e.Url));
                }
                catch (Exception x)
                {
                    await CommonFunctions.SendErrorMessageAsync(null, x);
                }
            }
            else if (e.Url != _techUrl)
            {
                e.Cancel = true;
            }
        }

        /// <summary>
        /// On techwebview navigation event handler
        /// </summary>
        private async void _techWebView_Navigated(object sender, WebNavigatedEventArgs e)
        {
            try
            {
                _setActivityLoader(true);

                // getElementsByClassName returns live collections, so each index is evaluated
                // after the removals made earlier in the same script; for example loanQuestionary
                // [1] is read after [0] has already been removed.
                await _techWebView.EvaluateJavaScriptAsync($"document.getElementsByClassName('calculator-loan-technology')[0].style.marginLeft='-15px';" +
                           $"document.getElementsByClassName('calculator-loan-technology')[0].style.marginRight='-15px';" +
                           $"document.getElementsByClassName('visible_xs header_xs')[0].remove();" +
                           $"document.getElementsByClassName('loanQuestionary')[0].remove();" +
                           $"document.getElementsByClassName('container')[0].remove();" +
                           $"document.getElementsByClassName('loan-technology__header')[0].remove();" +
                           $"document.getElementsByClassName('loan-technology__calc-box__header row')[0].remove();" +
                           $"document.getElementsByClassName('loanQuestionary')[1].remove();" +
                           $"document.getElementsByClassName('banner banner-loanWithoutCollateral')[0].style['opacity']=0;" +
                           $"document.getElementsByClassName('loanTitle_xs')[0].remove();" +
                           $"document.getElementsByClassName('footer')[0].remove();");
                // If the script call throws, control jumps to the catch, so the flag stays false
                // and the loader keeps spinning.
                _techIsLoaded = true;

                // Visibility is applied only if the tech tab is still the chosen one, since the
                // user may have switched tabs while the page loaded.
                if (ClientService.Data.IsCalculatorTech)
                {
                    _techWebView.IsVisible = _techIsLoaded;
                }

                _setActivityLoader(false);
            }
            catch (Exception x)
            {
                await CommonFunctions.SendErrorMessageAsync(null, x);
            }
        }

        /// <summary>
        /// On jewelrywebview navigation event handler
        /// </summary>
        private async void _jewelryWebView_Navigated(object sender, WebNavigatedEventArgs e)
        {
            try
            {
                _setActivityLoader(true);

                await _jewelryWebView.EvaluateJavaScriptAsync($"document.getElementsByClassName('visible_xs header_xs')[0].remove();" +
                                                     $"document.getElementsByClassName('container visible_xs')[0].remove();" +
                                                     $"document.getElementsByClassName('container')[0].remove();" +
                                                     $"document.getElementsByClassName('loan-jewelry_header')[0].remove();" +
                                                     $"document.getElementsByClassName('loan-jewelry__calc-box_header row')[0].remove();" +
                                                     $"document.getElementsByClassName('loan-jewelry__confirm row')[0].remove();" +
                                                     $"document.getElementsByClassName('loan-jewelry__conditions row')[0].remove();" +
                                                     $"document.getElementsByClassName('loan-jewelry__footer__btn row')[0].remove();" +
                                                     $"document.getElementsByClassName('loanQuestionary')[2].remove();" +
                                                     $"document.getElementsByClassName('banner banner-loanJewelry')[0].style['opacity']=0;" +
                                                     $"document.getElementsByClassName('loanTitle_xs')[0].remove();" +
                                                     $"document.getElementsByClassName('footer')[0].remove();");

                _jewelryIsLoaded = true;

                // Only shown if jewelry is still the selected tab when loading ends.
                if (ClientService.Data.IsCalculatorJewelry)
                {
                    _jewelryWebView.IsVisible = _jewelryIsLoaded;
                }

                _setActivityLoader(false);
            }
            catch (Exception x)
            {
                await CommonFunctions.SendErrorMessageAsync(null, x);
            }
        }

        /// <summary>
        /// On jewelry button clicked event handler
        /// </summary>
        private void _jewelryActionButton_TappedOrClickEvent(object sender, EventArgs e)
        {
            _setWebViewSourceIfNull(_jewelryWebView, _jewelryUrl);
            // The other view is hidden at once so the two pages never overlap.
            _techWebView.IsVisible = false;

            if (_jewelryIsLoaded) { _jewelryWebView.IsVisible = true; }
            // Until the page is ready, the loader stands in for it; the IsRunning check avoids
            // setting it again.
            if (!_jewelryIsLoaded && !_loader.IsRunning) { _setActivityLoader(true); }

            // Recorded so Show can restore this tab later.
            ClientService.Data.IsCalculatorJewelry = true;
        }

        /// <summary>
        /// On tech button clicked event handler
        /// </summary>
        private void _techButton_TappedOrClickEvent(object sender, EventArgs e)
        {
            _setWebViewSourceIfNull(_techWebView, _techUrl);
            _jewelryWebView.IsVisible = false;

            if (_techIsLoaded) { _techWebView.IsVisible = true; }
            if (!_techIsLoaded && !_loader.IsRunning) { _setActivityLoader(true); }

            // Only the jewelry flag is cleared here; IsCalculatorTech is not touched by the tab
            // buttons.
            ClientService.Data.IsCalculatorJewelry = false;
        }

        /// <summary>
        /// On active border property changed event handler
        /// </summary>
        private void _activeBorder_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "IsVisible")
            {
                // The cast assumes this handler is attached only to BoxView elements.
                var element = sender as BoxView;

                // Replays the grow-in each time the border becomes visible: scale drops to 0, then
                // animates back to full width.
                if (element.IsVisible)
                {
                    element.ScaleX = 0;
                    element.ScaleXTo(1);
                }
            }
        }

        /// <summary>
        /// Setting activity loader IsVisible and IsRunning params
        /// </summary>
        /// <param name="isShow">Is activity loader should be visible and running [bool]</param>
        private void _setActivityLoader(bool isShow)
        {
            // IsRunning and IsVisible are kept in step, so the IsRunning checks in the tab
            // handlers also reflect whether the loader is on screen.
            _loader.IsRunning = isShow;
            _loader.IsVisible = isShow;
        }

        /// <summary>
        /// Setting WebView source if null
        /// </summary>
        /// <param name="webView">Web view [Xamarin.Forms.WebView]</param>
        /// <param name="url">Url source [string]</param>
        private void _setWebViewSourceIfNull(WebView webView, string url)
        {
            // A set source means loading has already started, so it is not assigned again and the
            // page is not reloaded.
            if (webView.Source is null)
            {
                // The loader goes on before the source is assigned; the matching Navigated handler
                // turns it off once the clean-up script has run.
                _setActivityLoader(true);

                webView.Source = new UrlWebViewSource() { Url = url };
            }
        }
    }
}
