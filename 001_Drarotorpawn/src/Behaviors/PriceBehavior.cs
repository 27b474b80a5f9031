/*
 * Keeps an Entry holding a formatted decimal. Each edit is parsed, clamped into MinValue..MaxValue
 * and rewritten with the Mask format string, which is N2 by default. _lastText remembers the text
 * this code wrote, so the TextChanged raised by that write is recognised and only used to restore
 * the cursor position computed here.
 */
using Xamarin.Forms;


namespace drarotor.pawn
{
    public class PriceBehavior : Behavior<Entry>
    {
        public static readonly BindableProperty MinValueProperty = BindableProperty.Create("MinValue", typeof(decimal), typeof(PriceBehavior), decimal.Zero, BindingMode.TwoWay);
        public static readonly BindableProperty MaxValueProperty = BindableProperty.Create("MaxValue", typeof(decimal), typeof(PriceBehavior), decimal.MaxValue, BindingMode.TwoWay);

        public decimal MinValue
        {
            get { return (decimal)GetValue(MinValueProperty); }
            set { SetValue(MinValueProperty, value); }
        }

        public decimal MaxValue
        {
            get { return (decimal)GetValue(MaxValueProperty); }
            set { SetValue(MaxValueProperty, value); }
        }

        public string Mask
        {
            get { return _mask; }
            set
            {
                _mask = value;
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

        private void OnEntryTextChanged(object sender, TextChangedEventArgs args)
        {
            var entry = sender as Entry;
            if (_lastText != args.NewTextValue)
            {
                _lastText = args.NewTextValue;
                _latpos = entry.CursorPosition;

                decimal value;
                // Empty or unparseable text counts as zero, which the clamp then raises to
                // MinValue. Parsing and formatting follow the current culture.
                if (string.IsNullOrWhiteSpace(_lastText) || !decimal.TryParse(_lastText, out value))
                    value = decimal.Zero;

                if (value < MinValue)
                    value = MinValue;

                if (value > MaxValue)
                    value = MaxValue;

                // With MaxValue 100 and N2, typed 250 is clamped to 100 and rewritten as 100.00,
                // with separators that depend on the culture.
                _lastText = value.ToString(_mask);

                // Moves the cursor one step right when formatting made the text longer than it was
                // before the edit, and one step left when it got shorter, staying within the
                // text's bounds.
                var datalen = args.OldTextValue?.Length ?? 0;
                if (_lastText.Length > datalen && _latpos < _lastText.Length - 1)
                    _latpos++;
                else if (_lastText.Length < datalen && _latpos > 0)
                    _latpos--;

                if (entry.Text != _lastText)
                    entry.Text = _lastText;
            }
            else
            {
                // Reached on the event raised by the write above, where the new text equals
                // _lastText.
                entry.CursorPosition = _latpos;
            }
        }

        private string _mask = "N2";

        private string _lastText;
        private int _latpos;
    }
}
