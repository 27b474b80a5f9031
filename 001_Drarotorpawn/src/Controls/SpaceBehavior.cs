/*
 * Switches an Entry's character spacing between two values as its text changes: one while the text
 * is empty or whitespace, the other once it holds visible characters.
 */
using Xamarin.Forms;
using drarotor.pawn.Classes;

namespace drarotor.pawn
{
    public class SpaceBehavior : Behavior<Entry>
    {
        private double _spacing;
        private double _placeholderspacing;

        /// <summary>
        /// Plain properties, not bindable, and nothing applies them on attach, so a value takes
        /// effect only at the next TextChanged.
        /// </summary>
        public double CharacterSpacing
        {
            get => _spacing;
            set => _spacing = value;
        }

        public double PlaceholderCharacterSpacing
        {
            get => _placeholderspacing;
            set => _placeholderspacing = value;
        }

        protected override void OnAttachedTo(Entry entry)
        {
            entry.TextChanged += OnEntryTextChanged;

            base.OnAttachedTo(entry);
        }
        protected override void OnDetachingFrom(Entry entry)
        {
            entry.TextChanged -= OnEntryTextChanged;

            base.OnDetachingFrom(entry);
        }
        void OnEntryTextChanged(object sender, TextChangedEventArgs args)
        {
            Entry entry = sender as Entry;

            _changeSpacing(entry);
        }

        void _changeSpacing(Entry entry)
        {
            // IsNullOrWhiteSpace treats null, "" and "   " alike, so text made only of spaces
            // keeps the placeholder spacing.
            if (string.IsNullOrWhiteSpace(entry.Text))
            {
                // Writes only when the value differs, so a keystroke that keeps the same spacing
                // causes no property change.
                if (entry.CharacterSpacing != _placeholderspacing)
                {
                    entry.CharacterSpacing = _placeholderspacing;
                }
            }
            else
            {
                if (entry.CharacterSpacing != _spacing)
                {
                    entry.CharacterSpacing = _spacing;
                }
            }
        }
    }
}
