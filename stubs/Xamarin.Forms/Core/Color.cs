// Stand-in for Xamarin.Forms (Color): written for this app's calls; not the maker's code.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Reflection;

namespace Xamarin.Forms
{
    public readonly struct Color : IEquatable<Color>
    {
        // default(Color) is Color.Default, as the app's OnPlatform<Color> without an Android value expects.
        readonly bool _hasValue;
        readonly double _r, _g, _b, _a;

        public Color(double r, double g, double b, double a)
        {
            _r = Clamp(r); _g = Clamp(g); _b = Clamp(b); _a = Clamp(a);
            _hasValue = true;
        }

        public Color(double r, double g, double b) : this(r, g, b, 1) { }

        public Color(double value) : this(value, value, value, 1) { }

        static double Clamp(double v) => v < 0 ? 0 : v > 1 ? 1 : v;

        public double R => _hasValue ? _r : -1;
        public double G => _hasValue ? _g : -1;
        public double B => _hasValue ? _b : -1;
        public double A => _hasValue ? _a : -1;
        public bool IsDefault => !_hasValue;

        public static Color Default => default;

        public static Color FromRgb(int r, int g, int b) => FromRgba(r, g, b, 255);
        public static Color FromRgb(double r, double g, double b) => new Color(r, g, b, 1);
        public static Color FromRgba(int r, int g, int b, int a) => new Color(r / 255.0, g / 255.0, b / 255.0, a / 255.0);
        public static Color FromRgba(double r, double g, double b, double a) => new Color(r, g, b, a);

        public static Color FromHex(string hex)
        {
            if (TryParseHex(hex, out var c)) return c;
            return Default;
        }

        internal static bool TryParseHex(string hex, out Color color)
        {
            color = Default;
            if (string.IsNullOrWhiteSpace(hex)) return false;
            var h = hex.Trim();
            if (h.StartsWith("#", StringComparison.Ordinal)) h = h.Substring(1);
            foreach (var ch in h)
                if (!Uri.IsHexDigit(ch)) return false;
            int Hex(string s) => int.Parse(s, NumberStyles.HexNumber, CultureInfo.InvariantCulture);
            switch (h.Length)
            {
                case 3: color = FromRgb(Hex(new string(h[0], 2)), Hex(new string(h[1], 2)), Hex(new string(h[2], 2))); return true;
                case 4: color = FromRgba(Hex(new string(h[1], 2)), Hex(new string(h[2], 2)), Hex(new string(h[3], 2)), Hex(new string(h[0], 2))); return true;
                case 6: color = FromRgb(Hex(h.Substring(0, 2)), Hex(h.Substring(2, 2)), Hex(h.Substring(4, 2))); return true;
                case 8: color = FromRgba(Hex(h.Substring(2, 2)), Hex(h.Substring(4, 2)), Hex(h.Substring(6, 2)), Hex(h.Substring(0, 2))); return true;
                default: return false;
            }
        }

        public string ToHex()
        {
            if (IsDefault) return "Default";
            int C(double v) => (int)Math.Round(v * 255);
            return $"#{C(A):X2}{C(R):X2}{C(G):X2}{C(B):X2}";
        }

        /// <summary>Name of a named colour with this value, or null.</summary>
        public string NamedColor
        {
            get
            {
                foreach (var kv in Named)
                    if (kv.Value.Equals(this)) return kv.Key;
                return null;
            }
        }

        /// <summary>
        /// This stub gives a colour name or #AARRGGBB. Xamarin.Forms returns a bracketed list of A,
        /// R, G, B, Hue, Saturation and Luminosity.
        /// </summary>
        public override string ToString() => IsDefault ? "Default" : (NamedColor ?? ToHex());

        public bool Equals(Color other)
        {
            if (IsDefault || other.IsDefault) return IsDefault == other.IsDefault;
            return Math.Abs(R - other.R) < 1e-6 && Math.Abs(G - other.G) < 1e-6 && Math.Abs(B - other.B) < 1e-6 && Math.Abs(A - other.A) < 1e-6;
        }

        public override bool Equals(object obj) => obj is Color c && Equals(c);
        public override int GetHashCode() => IsDefault ? -1 : HashCode.Combine(Math.Round(R, 5), Math.Round(G, 5), Math.Round(B, 5), Math.Round(A, 5));
        public static bool operator ==(Color a, Color b) => a.Equals(b);
        public static bool operator !=(Color a, Color b) => !a.Equals(b);

        /// <summary>
        /// Only these six named colours exist here, so TryParse and NamedColor know no others.
        /// Xamarin.Forms defines the full set of named colours, such as Blue and Green.
        /// </summary>
        public static readonly Color Transparent = FromRgba(255, 255, 255, 0);
        public static readonly Color White = FromRgb(255, 255, 255);
        public static readonly Color Black = FromRgb(0, 0, 0);
        public static readonly Color Red = FromRgb(255, 0, 0);
        public static readonly Color Yellow = FromRgb(255, 255, 0);
        public static readonly Color Gray = FromRgb(128, 128, 128);

        static Dictionary<string, Color> _named;
        static Dictionary<string, Color> Named
        {
            get
            {
                if (_named != null) return _named;
                var d = new Dictionary<string, Color>(StringComparer.OrdinalIgnoreCase);
                foreach (var f in typeof(Color).GetFields(BindingFlags.Public | BindingFlags.Static))
                    if (f.FieldType == typeof(Color)) d[f.Name] = (Color)f.GetValue(null);
                return _named = d;
            }
        }

        internal static bool TryParse(string value, out Color color)
        {
            color = Default;
            if (value == null) return false;
            var v = value.Trim();
            if (v.StartsWith("Color.", StringComparison.Ordinal)) v = v.Substring(6);
            if (v.Equals("Default", StringComparison.OrdinalIgnoreCase)) return true;
            if (Named.TryGetValue(v, out color)) return true;
            if (v.StartsWith("#", StringComparison.Ordinal)) return TryParseHex(v, out color);
            return false;
        }
    }
}
