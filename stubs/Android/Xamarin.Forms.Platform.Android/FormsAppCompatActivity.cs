// Stand-in for Xamarin.Forms.Platform.Android.FormsAppCompatActivity: written for this app's calls; not the maker's code.
namespace Xamarin.Forms.Platform.Android
{
    /// <summary>
    /// Hosts a Xamarin.Forms application and drives its lifecycle: the first OnStart sends Start, OnPause sends
    /// Sleep, an OnResume after a pause sends Resume; the back key goes to the app first and, when the app does
    /// not handle it, moves the activity to the background (pause and stop: the app sleeps).
    /// </summary>
    public class FormsAppCompatActivity : global::Android.App.Activity
    {
        global::Xamarin.Forms.Application application;
        bool started, sleeping;

        /// <summary>The application hosted (also Xamarin.Forms.Application.Current); its MainPage is the shown page.</summary>
        protected void LoadApplication(global::Xamarin.Forms.Application application)
        {
            this.application = application ?? throw new System.ArgumentNullException(nameof(application));
            global::Xamarin.Forms.Application.Current = application;
        }

        protected override void OnStart()
        {
            base.OnStart();
            if (application != null && !started)
            {
                started = true;
                application.SendStart();
            }
        }

        protected override void OnPause()
        {
            base.OnPause();
            if (application != null)
            {
                sleeping = true;
                application.SendSleep();
            }
        }

        protected override void OnResume()
        {
            base.OnResume();
            if (application != null && sleeping)
            {
                sleeping = false;
                application.SendResume();
            }
        }

        public override void OnBackPressed()
        {
            if (application != null && application.SendBackButtonPressed())
                return;
            base.OnBackPressed();
        }
    }
}
