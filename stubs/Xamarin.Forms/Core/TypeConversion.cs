// Stand-in for Xamarin.Forms (TypeConverter, TypeConverterAttribute, the string converters XAML needs, value conversion for bindings): written for this app's calls; not the maker's code.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;

namespace Xamarin.Forms
{
    public abstract class TypeConverter
    {
        /// <summary>
        /// A null sourceType simply gives false in this stub. Xamarin.Forms throws
        /// ArgumentNullException for it.
        /// </summary>
        public virtual bool CanConvertFrom(Type sourceType) => sourceType == typeof(string);
        /// <summary>
        /// A converter that does not override this throws NotSupportedException in this stub. In
        /// Xamarin.Forms the base method goes through the obsolete ConvertFrom overloads, which
        /// return null.
        /// </summary>
        public virtual object ConvertFromInvariantString(string value) => throw new NotSupportedException();
    }

    [AttributeUsage(AttributeTargets.Class | AttributeTargets.Struct | AttributeTargets.Property | AttributeTargets.Field, AllowMultiple = false)]
    public sealed class TypeConverterAttribute : Attribute
    {
        public TypeConverterAttribute(Type type) => ConverterTypeName = type.AssemblyQualifiedName;
        public TypeConverterAttribute(string typeName) => ConverterTypeName = typeName;
        public string ConverterTypeName { get; }
    }

    public sealed class RowDefinitionCollectionTypeConverter : TypeConverter
    {
        public override object ConvertFromInvariantString(string value)
        {
            var result = new RowDefinitionCollection();
            // A null value gives an empty collection in this stub, because
            // TypeConversion.SplitList treats null as an empty string. Xamarin.Forms' row and
            // column definition converters throw InvalidOperationException for null.
            foreach (var part in TypeConversion.SplitList(value))
                result.Add(new RowDefinition { Height = TypeConversion.ParseGridLength(part) });
            return result;
        }
    }

    public sealed class ColumnDefinitionCollectionTypeConverter : TypeConverter
    {
        public override object ConvertFromInvariantString(string value)
        {
            var result = new ColumnDefinitionCollection();
            foreach (var part in TypeConversion.SplitList(value))
                result.Add(new ColumnDefinition { Width = TypeConversion.ParseGridLength(part) });
            return result;
        }
    }

    public sealed class GridLengthTypeConverter : TypeConverter
    {
        public override object ConvertFromInvariantString(string value) => TypeConversion.ParseGridLength(value);
    }

    public sealed class ThicknessTypeConverter : TypeConverter
    {
        public override object ConvertFromInvariantString(string value) => TypeConversion.ParseThickness(value);
    }

    public sealed class ColorTypeConverter : TypeConverter
    {
        /// <summary>
        /// An unreadable colour string throws FormatException in this stub. Xamarin.Forms'
        /// ColorTypeConverter throws InvalidOperationException instead, so a catch written for one
        /// does not catch the other.
        /// </summary>
        public override object ConvertFromInvariantString(string value)
            => Color.TryParse(value, out var c) ? c : throw new FormatException($"Cannot convert \"{value}\" into Color");
    }

    public sealed class FontSizeConverter : TypeConverter
    {
        public override object ConvertFromInvariantString(string value) => TypeConversion.ParseDouble(value, allowNamedSize: true);
    }

    /// <summary>String to value conversion for XAML literals, and value to value conversion for bindings.</summary>
    static class TypeConversion
    {
        static readonly CultureInfo Inv = CultureInfo.InvariantCulture;

        internal static IEnumerable<string> SplitList(string value)
            => (value ?? "").Split(',').Select(s => s.Trim()).Where(s => s.Length > 0);

        internal static GridLength ParseGridLength(string value)
        {
            var v = (value ?? "").Trim();
            if (v.Equals("auto", StringComparison.OrdinalIgnoreCase)) return GridLength.Auto;
            if (v == "*") return GridLength.Star;
            if (v.EndsWith("*", StringComparison.Ordinal))
                return new GridLength(double.Parse(v.Substring(0, v.Length - 1), NumberStyles.Float, Inv), GridUnitType.Star);
            return new GridLength(double.Parse(v, NumberStyles.Float, Inv));
        }

        internal static Thickness ParseThickness(string value)
        {
            var parts = (value ?? "").Split(new[] { ',', ' ' }, StringSplitOptions.RemoveEmptyEntries)
                .Select(p => double.Parse(p.Trim(), NumberStyles.Float, Inv)).ToArray();
            switch (parts.Length)
            {
                case 1: return new Thickness(parts[0]);
                case 2: return new Thickness(parts[0], parts[1]);
                case 4: return new Thickness(parts[0], parts[1], parts[2], parts[3]);
                // A count of parts other than 1, 2 or 4 (for example "1,2,3") throws
                // FormatException in this stub. Xamarin.Forms' ThicknessTypeConverter throws
                // InvalidOperationException for the same input.
                default: throw new FormatException($"Cannot convert \"{value}\" into Thickness");
            }
        }

        internal static CornerRadius ParseCornerRadius(string value)
        {
            var parts = (value ?? "").Split(new[] { ',', ' ' }, StringSplitOptions.RemoveEmptyEntries)
                .Select(p => double.Parse(p.Trim(), NumberStyles.Float, Inv)).ToArray();
            switch (parts.Length)
            {
                case 1: return new CornerRadius(parts[0]);
                case 4: return new CornerRadius(parts[0], parts[1], parts[2], parts[3]);
                default: throw new FormatException($"Cannot convert \"{value}\" into CornerRadius");
            }
        }

        internal static double ParseDouble(string value, bool allowNamedSize)
        {
            var v = (value ?? "").Trim();
            if (double.TryParse(v, NumberStyles.Float, Inv, out var d)) return d;
            if (allowNamedSize)
            {
                var name = v.StartsWith("NamedSize.", StringComparison.Ordinal) ? v.Substring(10) : v;
                if (Enum.TryParse(name, true, out NamedSize ns))
                    return Device.GetNamedSize(ns, typeof(Label));
            }
            throw new FormatException($"Cannot convert \"{value}\" into a number");
        }

        static object StaticMember(Type type, string name)
        {
            var n = name.Trim();
            if (n.StartsWith(type.Name + ".", StringComparison.Ordinal)) n = n.Substring(type.Name.Length + 1);
            var f = type.GetField(n, BindingFlags.Public | BindingFlags.Static | BindingFlags.IgnoreCase);
            if (f != null && type.IsAssignableFrom(f.FieldType)) return f.GetValue(null);
            var p = type.GetProperty(n, BindingFlags.Public | BindingFlags.Static | BindingFlags.IgnoreCase);
            if (p != null && type.IsAssignableFrom(p.PropertyType)) return p.GetValue(null);
            return null;
        }

        /// <summary>Converts a XAML literal to the given type. Throws FormatException when it can't.</summary>
        internal static object ConvertFromString(string value, Type type, MemberInfo member = null, Func<string, Type> typeResolver = null)
        {
            if (type == typeof(string) || type == typeof(object)) return value;
            var nullable = Nullable.GetUnderlyingType(type);
            if (nullable != null)
            {
                if (string.IsNullOrEmpty(value)) return null;
                type = nullable;
            }

            var converterType = FindConverterType(member) ?? FindConverterType(type);
            if (converterType != null)
            {
                var conv = Activator.CreateInstance(converterType);
                if (conv is TypeConverter xfConverter) return xfConverter.ConvertFromInvariantString(value);
                if (conv is System.ComponentModel.TypeConverter sysConverter) return sysConverter.ConvertFromInvariantString(value);
            }

            var v = value?.Trim() ?? "";
            if (type == typeof(bool))
            {
                if (bool.TryParse(v, out var b)) return b;
                throw new FormatException($"Cannot convert \"{value}\" into bool");
            }
            if (type == typeof(double))
                return ParseDouble(v, allowNamedSize: true);
            if (type == typeof(float)) return (float)ParseDouble(v, false);
            if (type == typeof(decimal)) return decimal.Parse(v, NumberStyles.Number, Inv);
            if (type == typeof(int)) return int.Parse(v, NumberStyles.Integer, Inv);
            if (type == typeof(uint)) return uint.Parse(v, NumberStyles.Integer, Inv);
            if (type == typeof(long)) return long.Parse(v, NumberStyles.Integer, Inv);
            if (type == typeof(short)) return short.Parse(v, NumberStyles.Integer, Inv);
            if (type == typeof(byte)) return byte.Parse(v, NumberStyles.Integer, Inv);
            if (type == typeof(char)) return v.Length > 0 ? v[0] : '\0';
            if (type.IsEnum)
            {
                var name = v.Replace('|', ',');
                if (name.StartsWith(type.Name + ".", StringComparison.Ordinal)) name = name.Substring(type.Name.Length + 1);
                return Enum.Parse(type, name, true);
            }
            if (type == typeof(Color))
            {
                if (Color.TryParse(v, out var c)) return c;
                throw new FormatException($"Cannot convert \"{value}\" into Color");
            }
            if (type == typeof(Thickness)) return ParseThickness(v);
            if (type == typeof(CornerRadius)) return ParseCornerRadius(v);
            if (type == typeof(GridLength)) return ParseGridLength(v);
            if (type == typeof(RowDefinitionCollection)) return new RowDefinitionCollectionTypeConverter().ConvertFromInvariantString(v);
            if (type == typeof(ColumnDefinitionCollection)) return new ColumnDefinitionCollectionTypeConverter().ConvertFromInvariantString(v);
            if (type == typeof(LayoutOptions) || type == typeof(Keyboard) || type == typeof(Easing))
            {
                var m = StaticMember(type, v);
                if (m != null) return m;
                throw new FormatException($"Cannot convert \"{value}\" into {type.Name}");
            }
            if (type == typeof(Point))
            {
                var parts = v.Split(',');
                if (parts.Length == 2) return new Point(double.Parse(parts[0], NumberStyles.Float, Inv), double.Parse(parts[1], NumberStyles.Float, Inv));
                throw new FormatException($"Cannot convert \"{value}\" into Point");
            }
            if (type == typeof(Size))
            {
                var parts = v.Split(',');
                if (parts.Length == 2) return new Size(double.Parse(parts[0], NumberStyles.Float, Inv), double.Parse(parts[1], NumberStyles.Float, Inv));
                throw new FormatException($"Cannot convert \"{value}\" into Size");
            }
            if (type == typeof(TimeSpan)) return TimeSpan.Parse(v, Inv);
            if (type == typeof(DateTime)) return DateTime.Parse(v, Inv);
            if (type == typeof(Uri)) return new Uri(v, UriKind.RelativeOrAbsolute);
            if (type == typeof(Type))
            {
                var t = typeResolver?.Invoke(v) ?? Type.GetType(v);
                if (t == null) throw new FormatException($"Cannot resolve type \"{value}\"");
                return t;
            }
            if (typeof(ImageSource).IsAssignableFrom(type)) return ImageSource.FromString(v);
            if (typeof(Brush).IsAssignableFrom(type))
            {
                if (Color.TryParse(v, out var c)) return new SolidColorBrush(c);
                throw new FormatException($"Cannot convert \"{value}\" into Brush");
            }
            if (typeof(WebViewSource).IsAssignableFrom(type)) return (WebViewSource)v;
            if (type == typeof(IList<string>) || type == typeof(List<string>) || type == typeof(IEnumerable<string>) || type == typeof(ICollection<string>))
                return SplitList(value).ToList();
            if (type == typeof(Font)) return Font.SystemFontOfSize(ParseDouble(v, true));

            // A static member of the type named by the literal (LayoutOptions-like types), then an implicit operator from string.
            var member2 = StaticMember(type, v);
            if (member2 != null) return member2;
            var op = FindImplicit(typeof(string), type);
            if (op != null) return op.Invoke(null, new object[] { value });
            throw new FormatException($"Cannot convert \"{value}\" into {type.FullName}");
        }

        static Type FindConverterType(MemberInfo member)
        {
            if (member == null) return null;
            foreach (var a in member.GetCustomAttributes(true))
            {
                if (a is TypeConverterAttribute xf) return Type.GetType(xf.ConverterTypeName);
                if (a is System.ComponentModel.TypeConverterAttribute sys && member is Type == false)
                    return Type.GetType(sys.ConverterTypeName);
            }
            return null;
        }

        static MethodInfo FindImplicit(Type from, Type to)
        {
            foreach (var t in new[] { to, from })
                foreach (var m in t.GetMethods(BindingFlags.Public | BindingFlags.Static))
                {
                    if ((m.Name == "op_Implicit" || m.Name == "op_Explicit") && m.ReturnType == to)
                    {
                        var ps = m.GetParameters();
                        if (ps.Length == 1 && ps[0].ParameterType.IsAssignableFrom(from)) return m;
                    }
                }
            return null;
        }

        /// <summary>Converts a runtime value to a type, as bindings and setters need.</summary>
        internal static bool TryConvertValue(object value, Type type, out object result)
        {
            result = null;
            if (value == null)
                return !type.IsValueType || Nullable.GetUnderlyingType(type) != null;
            if (type.IsInstanceOfType(value)) { result = value; return true; }
            var target = Nullable.GetUnderlyingType(type) ?? type;
            try
            {
                if (target == typeof(string))
                {
                    result = value is IFormattable f ? f.ToString(null, CultureInfo.CurrentCulture) : value.ToString();
                    return true;
                }
                if (value is string s)
                {
                    if (target.IsPrimitive || target == typeof(decimal))
                    {
                        if (string.IsNullOrWhiteSpace(s)) return false;
                        try { result = System.Convert.ChangeType(s, target, CultureInfo.CurrentCulture); return true; }
                        catch (FormatException) { }
                        result = System.Convert.ChangeType(s, target, Inv);
                        return true;
                    }
                    result = ConvertFromString(s, target);
                    return true;
                }
                if (target.IsEnum)
                {
                    if (value is IConvertible) { result = Enum.ToObject(target, System.Convert.ToInt64(value, Inv)); return true; }
                    return false;
                }
                var op = FindImplicit(value.GetType(), target);
                if (op != null) { result = op.Invoke(null, new[] { value }); return true; }
                if (value is IConvertible && (target.IsPrimitive || target == typeof(decimal)))
                {
                    result = System.Convert.ChangeType(value, target, CultureInfo.CurrentCulture);
                    return true;
                }
                if (target == typeof(Brush) && value is Color color) { result = new SolidColorBrush(color); return true; }
            }
            catch (Exception e) when (e is FormatException || e is InvalidCastException || e is OverflowException || e is ArgumentException)
            {
                result = null;
                return false;
            }
            return false;
        }
    }
}
