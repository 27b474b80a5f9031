/*
 * Builds the app's shared resource dictionary in the constructor. After InitializeComponent loads
 * the XAML, ten colour entries are added by parsing hex strings returned from
 * Settings.ApplicationParametersSettings. Then each name in Settings.DataTemplateList.Categories
 * is mapped onto a template resource that is already loaded, so views can look up colours and
 * templates by fixed keys. The template step runs inside a try: a failure there is reported
 * through CommonFunctions.SendErrorMessageAsync and construction still finishes, while a failure
 * in the colour step escapes the constructor.
 */
using System;

using Xamarin.Forms;

using drarotor.pawn.Classes;
using drarotor.pawn.DataTemplates;
using drarotor.pawn.Views;


namespace drarotor.pawn
{
    public partial class App : Application, IDisposable
    {
        public App()
        {
            // Must run first, because the template aliases below read existing entries such as
            // templateta from Resources; a missing source key throws into the catch.
            InitializeComponent();

            // Each value is cast to string and parsed as a hex colour. ResourceDictionary.Add
            // throws on a key that is already present, so these keys must not also be declared in
            // the XAML.
            Resources.Add("PageItemsColor", Color.FromHex((string)Settings.ApplicationParametersSettings("PageItemsColor")));
            Resources.Add("FontColor", Color.FromHex((string)Settings.ApplicationParametersSettings("FontColor")));
            Resources.Add("FontColor2", Color.FromHex((string)Settings.ApplicationParametersSettings("FontColor2")));
            Resources.Add("PageItemsColorContrast", Color.FromHex((string)Settings.ApplicationParametersSettings("PageItemsColorContrast")));
            Resources.Add("NumberColor", Color.FromHex((string)Settings.ApplicationParametersSettings("NumberColor")));
            Resources.Add("OtherSum", Color.FromHex((string)Settings.ApplicationParametersSettings("OtherSum")));
            Resources.Add("BlockMenuBackgroundColor", Color.FromHex((string)Settings.ApplicationParametersSettings("BlockMenuBackgroundColor")));
            Resources.Add("BlockMenuTintColor", Color.FromHex((string)Settings.ApplicationParametersSettings("BlockMenuTintColor")));
            Resources.Add("LinkColor", Color.FromHex((string)Settings.ApplicationParametersSettings("LinkColor")));
            Resources.Add("HamburgerLines", Color.FromHex((string)Settings.ApplicationParametersSettings("HamburgerLines")));

            try
            {
                DataTemplateList List = Settings.DataTemplateList;
                foreach (string Template in List.Categories)
                {
                    // Names are trimmed and lowercased, so " TemplateB " matches templateb and
                    // becomes an alias of templatetb; unknown names are ignored. A repeated
                    // category makes Add throw on the duplicate key, which ends the loop in the
                    // catch and skips the remaining names.
                    switch (Template.Trim().ToLower())
                    {
                        case "templatea":
                            Resources.Add("templatea", this.Resources["templateta"]);
                            break;

                        case "templateb":
                            Resources.Add("templateb", this.Resources["templatetb"]);
                            break;

                        case "templatec":
                            Resources.Add("templatec", this.Resources["templatetc"]);
                            break;

                        case "templated":
                            Resources.Add("templated", this.Resources["templatetd"]);
                            break;

                        case "templatee":
                            Resources.Add("templatee", this.Resources["templatete"]);
                            break;

                        case "templatef":
                            Resources.Add("templatef", this.Resources["templatetf"]);
                            break;

                        case "templateg":
                            Resources.Add("templateg", this.Resources["templatetg"]);
                            break;

                        case "templateh":
                            Resources.Add("templateh", this.Resources["templateth"]);
                            break;

                        case "templatei":
                            Resources.Add("templatei", this.Resources["templateti"]);
                            break;

                        case "templatej":
                            Resources.Add("templatej", this.Resources["templatetj"]);
                            break;

                        case "templatek":
                            Resources.Add("templatek", this.Resources["templatetk"]);
                            break;
                    }
                }
            }
            catch (Exception ex)
            {
                // The returned task is not awaited, so the constructor returns without waiting for
                // the report.
                CommonFunctions.SendErrorMessageAsync(null, ex);
            }
        }
    }
}
