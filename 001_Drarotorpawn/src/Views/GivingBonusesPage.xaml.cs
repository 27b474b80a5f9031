/*
 * Connects a Xamarin.Forms page to its view model. The constructor gives the model the page's
 * Navigation and a focus callback, then binds it. Appearing runs the model's initialize command,
 * and back-button handling is left to the model. The callback maps a field name to an entry,
 * focuses it, and moves the cursor to the end of its text.
 */
using System;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;

using drarotor.pawn.ViewModels;

#nullable enable
namespace drarotor.pawn.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class GivingBonusesPage : ContentPage
    {
        public GivingBonusesPageViewModel ViewModel { get; }

        public GivingBonusesPage(GivingBonusesPageViewModel viewModel)
        {

            viewModel.Navigation = Navigation;
            viewModel.FocusToAction = FocusTo;
            ViewModel = viewModel;
            BindingContext = viewModel;

            InitializeComponent();
        }

        private void ContentPage_Appearing(object sender, EventArgs e)
        {
            ViewModel.InitializeCommand.Execute(null);
        }

        private void ContentPage_Disappearing(object sender, EventArgs e)
        {

        }

        protected override bool OnBackButtonPressed()
        {
            // Returning true tells Xamarin.Forms the back press was handled, which cancels the
            // default back navigation.
            return ViewModel.OnBackButtonPressed();
        }

        private void FocusTo(string elementName)
        {
            // An unrecognised name gives null, so the request does nothing.
            VisualElement? element = elementName switch
            {
                "Phone" => _phoneEntry,
                "BonusAmount" => _bonusAmountEntry,
                "Comment" => _commentEntry,
                "BonusAmountConfirmed" => _bonusAmountConfirmedEntry,
                _ => null
            };

            if (element != null)
            {
                if (element is Entry)
                {
                    // The handler removes itself the first time it runs.
                    element.Focused += Element_Focused;
                }
                element.Focus();
            }
        }

        private void Element_Focused(object? sender, FocusEventArgs e)
        {
            if (sender is Entry element)
            {
                element.Focused -= Element_Focused;
                // With text "1234" the cursor goes to 4. With null text it goes to 0.
                element.CursorPosition = element.Text?.Length ?? 0;
            }
        }

    }
}
