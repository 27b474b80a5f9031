/*
 * Formats Entry text against a mask in which each X is a free character and every other character
 * is a literal that the code inserts itself. Setting Mask rebuilds a map from position to literal.
 * Each text change caps the length at the mask's length and inserts any missing literals.
 */
using System.Collections.Generic;

using Xamarin.Forms;


namespace drarotor.pawn
{
    public class MaskedBehavior : Behavior<Entry>
    {
        public string Mask
        {
            get { return _mask; }
            set
            {
                _mask = value;
                SetPositions();
            }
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

        private void SetPositions()
        {
            // A null or empty mask clears the map, which turns formatting off in the text handler.
            if (string.IsNullOrEmpty(Mask))
            {
                _positions = null;
                return;
            }

            Dictionary<int, char> positions = new Dictionary<int, char>();
            for (var i = 0; i < Mask.Length; i++)
                if (Mask[i] != 'X')
                    positions.Add(i, Mask[i]);

            _positions = positions;
        }

        private void OnEntryTextChanged(object sender, TextChangedEventArgs args)
        {
            var entry = sender as Entry;
            var text = entry.Text;

            if (string.IsNullOrWhiteSpace(text) || _positions == null)
                return;

            // Text longer than the mask loses its last character. Assigning Text raises
            // TextChanged again, which re-runs the checks on the shorter value.
            if (text.Length > _mask.Length)
            {
                entry.Text = text.Remove(text.Length - 1);
                return;
            }

            // With mask XXX-XX, typed 1234 has 4 at index 3 where '-' belongs, so '-' is inserted
            // to give 123-4.
            foreach (var position in _positions)
            {
                if (text.Length >= position.Key + 1)
                {
                    var value = position.Value.ToString();
                    if (text.Substring(position.Key, 1) != value)
                        text = text.Insert(position.Key, value);
                }
            }

            if (entry.Text != text)
                entry.Text = text;
        }

        private string _mask = "";
        private IDictionary<int, char> _positions;
    }
}
