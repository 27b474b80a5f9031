/*
 * Shows a fixed prompt as the Entry placeholder only while the Entry is empty. Focusing clears it,
 * losing focus restores it if no text was entered, and each text change sets it according to
 * whether text is present.
 */
using System;
using Xamarin.Forms;

namespace drarotor.pawn
{
    public class RemovePlaceholderBehavior : Behavior<Entry>
    {
        protected override void OnAttachedTo(Entry entry)
        {
            entry.Focused += OnEntryFocused;
            entry.Unfocused += OnEntryUnfocused;
            entry.TextChanged += OnTextChanged;
        }

        private void OnTextChanged(object sender, TextChangedEventArgs e)
        {
            Entry entry = (Entry)sender;
            if (String.IsNullOrEmpty(entry.Text))
            {
                // Runs on every change, including while focused, so clearing the text brings the
                // prompt back before the Entry loses focus.
                entry.Placeholder = "Есть промокод?";
            }
            else
            {
                entry.Placeholder = string.Empty;
            }
        }

        protected override void OnDetachingFrom(Entry entry)
        {
            entry.Focused -= OnEntryFocused;
            entry.Unfocused -= OnEntryUnfocused;
            entry.TextChanged -= OnTextChanged;
        }

        private void OnEntryFocused(object sender, FocusEventArgs e)
        {
            var entry = (Entry)sender;
            entry.Placeholder = string.Empty;
        }

        private void OnEntryUnfocused(object sender, FocusEventArgs e)
        {
            var entry = (Entry)sender;
            if (String.IsNullOrEmpty(entry.Text))
            {
                entry.Placeholder = "Есть промокод?";
            }
        }
    }
}
