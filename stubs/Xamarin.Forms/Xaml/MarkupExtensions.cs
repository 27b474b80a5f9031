// Stand-in for Xamarin.Forms.Xaml (IMarkupExtension, the service interfaces, Binding/StaticResource/Reference/Type/Static/Null/OnPlatform/RelativeSource extensions, XAML attributes) and Xamarin.Forms (OnPlatform<T>, On): written for this app's calls; not the maker's code.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace Xamarin.Forms.Xaml
{
    public interface IMarkupExtension
    {
        object ProvideValue(IServiceProvider serviceProvider);
    }

    public interface IMarkupExtension<out T> : IMarkupExtension
    {
        new T ProvideValue(IServiceProvider serviceProvider);
    }

    public interface IProvideValueTarget
    {
        object TargetObject { get; }
        object TargetProperty { get; }
    }

    public interface IRootObjectProvider
    {
        object RootObject { get; }
    }

    public interface IXamlTypeResolver
    {
        Type Resolve(string qualifiedTypeName, IServiceProvider serviceProvider = null);
        bool TryResolve(string qualifiedTypeName, out Type type);
    }

    public interface IReferenceProvider
    {
        object FindByName(string name);
    }

    /// <summary>Finds resources as StaticResource does at load time.</summary>
    interface IResourceFinder
    {
        bool TryFindResource(string key, out object value);
    }

    public enum XamlCompilationOptions
    {
        Skip = 1 << 0,
        Compile = 1 << 1,
    }

    [AttributeUsage(AttributeTargets.Assembly | AttributeTargets.Module | AttributeTargets.Class, Inherited = false)]
    public sealed class XamlCompilationAttribute : Attribute
    {
        public XamlCompilationAttribute(XamlCompilationOptions xamlCompilationOptions) => XamlCompilationOptions = xamlCompilationOptions;
        public XamlCompilationOptions XamlCompilationOptions { get; set; }
    }

    [AttributeUsage(AttributeTargets.Class, Inherited = false)]
    public sealed class XamlFilePathAttribute : Attribute
    {
        public XamlFilePathAttribute([CallerFilePath] string filePath = "") => FilePath = filePath;
        public string FilePath { get; }
    }

    public class XamlParseException : Exception
    {
        public XamlParseException(string message) : base(message) { }
        public XamlParseException(string message, Exception innerException) : base(message, innerException) { }
    }

    [ContentProperty(nameof(Path))]
    public sealed class BindingExtension : IMarkupExtension<BindingBase>
    {
        public string Path { get; set; } = Binding.SelfPath;
        public BindingMode Mode { get; set; } = BindingMode.Default;
        public IValueConverter Converter { get; set; }
        public object ConverterParameter { get; set; }
        public string StringFormat { get; set; }
        public object Source { get; set; }
        public string UpdateSourceEventName { get; set; }
        public object TargetNullValue { get; set; }
        public object FallbackValue { get; set; }

        public BindingBase ProvideValue(IServiceProvider serviceProvider) => new Binding(Path, Mode, Converter, ConverterParameter, StringFormat, Source)
        {
            UpdateSourceEventName = UpdateSourceEventName,
            TargetNullValue = TargetNullValue,
            FallbackValue = FallbackValue,
        };

        object IMarkupExtension.ProvideValue(IServiceProvider serviceProvider) => ProvideValue(serviceProvider);
    }

    [ContentProperty(nameof(Key))]
    public sealed class StaticResourceExtension : IMarkupExtension
    {
        public string Key { get; set; }

        public object ProvideValue(IServiceProvider serviceProvider)
        {
            if (Key == null) throw new XamlParseException("StaticResource: you must specify a Key");
            if (serviceProvider?.GetService(typeof(IResourceFinder)) is IResourceFinder finder && finder.TryFindResource(Key, out var value))
                return value;
            if (Application.Current != null && Application.Current.Resources.TryGetValue(Key, out value))
                return value;
            throw new XamlParseException($"StaticResource not found for key {Key}");
        }
    }

    [ContentProperty(nameof(Name))]
    public sealed class ReferenceExtension : IMarkupExtension
    {
        public string Name { get; set; }

        public object ProvideValue(IServiceProvider serviceProvider)
        {
            var provider = serviceProvider?.GetService(typeof(IReferenceProvider)) as IReferenceProvider;
            var value = provider?.FindByName(Name);
            return value ?? throw new XamlParseException($"Can not find the object referenced by `{Name}`");
        }
    }

    [ContentProperty(nameof(TypeName))]
    public sealed class TypeExtension : IMarkupExtension<Type>
    {
        public string TypeName { get; set; }

        public Type ProvideValue(IServiceProvider serviceProvider)
        {
            var resolver = serviceProvider?.GetService(typeof(IXamlTypeResolver)) as IXamlTypeResolver
                ?? throw new ArgumentException("No IXamlTypeResolver in IServiceProvider");
            return resolver.Resolve(TypeName, serviceProvider);
        }

        object IMarkupExtension.ProvideValue(IServiceProvider serviceProvider) => ProvideValue(serviceProvider);
    }

    [ContentProperty(nameof(Member))]
    public sealed class StaticExtension : IMarkupExtension
    {
        public string Member { get; set; }

        public object ProvideValue(IServiceProvider serviceProvider)
        {
            var resolver = serviceProvider?.GetService(typeof(IXamlTypeResolver)) as IXamlTypeResolver
                ?? throw new ArgumentException("No IXamlTypeResolver in IServiceProvider");
            var dot = Member?.LastIndexOf('.') ?? -1;
            if (dot < 0) throw new XamlParseException($"Syntax for x:Static is [Member=][prefix:]typeName.staticMemberName (got '{Member}')");
            var type = resolver.Resolve(Member.Substring(0, dot), serviceProvider);
            var name = Member.Substring(dot + 1);
            var f = type.GetField(name, BindingFlags.Public | BindingFlags.Static);
            if (f != null) return f.GetValue(null);
            var p = type.GetProperty(name, BindingFlags.Public | BindingFlags.Static);
            if (p != null) return p.GetValue(null);
            throw new XamlParseException($"No static member found for {Member}");
        }
    }

    public sealed class NullExtension : IMarkupExtension
    {
        public object ProvideValue(IServiceProvider serviceProvider) => null;
    }

    [ContentProperty(nameof(Mode))]
    public sealed class RelativeSourceExtension : IMarkupExtension<RelativeBindingSource>
    {
        public RelativeBindingSourceMode? Mode { get; set; }
        public Type AncestorType { get; set; }
        public int AncestorLevel { get; set; } = 1;

        public RelativeBindingSource ProvideValue(IServiceProvider serviceProvider)
        {
            var mode = Mode ?? (AncestorType == null ? RelativeBindingSourceMode.Self
                : typeof(Element).IsAssignableFrom(AncestorType) ? RelativeBindingSourceMode.FindAncestor
                : RelativeBindingSourceMode.FindAncestorBindingContext);
            if (mode == RelativeBindingSourceMode.Self) return RelativeBindingSource.Self;
            if (mode == RelativeBindingSourceMode.TemplatedParent) return RelativeBindingSource.TemplatedParent;
            return new RelativeBindingSource(mode, AncestorType, AncestorLevel);
        }

        object IMarkupExtension.ProvideValue(IServiceProvider serviceProvider) => ProvideValue(serviceProvider);
    }

    /// <summary>{OnPlatform Android=..., iOS=..., Default=...}: the Android value here (then Default).</summary>
    public sealed class OnPlatformExtension : IMarkupExtension
    {
        public object Default { get; set; }
        public object Android { get; set; }
        public object iOS { get; set; }
        public object GTK { get; set; }
        public object macOS { get; set; }
        public object Tizen { get; set; }
        public object UWP { get; set; }
        public object WPF { get; set; }
        public IValueConverter Converter { get; set; }
        public object ConverterParameter { get; set; }

        public object ProvideValue(IServiceProvider serviceProvider)
        {
            var target = serviceProvider?.GetService(typeof(IProvideValueTarget)) as IProvideValueTarget;
            Type type = target?.TargetProperty is BindableProperty bp ? bp.ReturnType
                : target?.TargetProperty is PropertyInfo pi ? pi.PropertyType
                : typeof(object);
            var platform = Device.RuntimePlatform;
            // The GTK, macOS, Tizen and WPF values are never read: any platform other than iOS or
            // UWP takes the Android value. Xamarin.Forms instead picks the value named for the
            // running platform.
            object value = platform == Device.iOS ? iOS : platform == Device.UWP ? UWP : Android;
            if (value == null) value = Default;
            if (Converter != null) value = Converter.Convert(value, type, ConverterParameter, System.Globalization.CultureInfo.CurrentUICulture);
            if (value == null)
            {
                if (target?.TargetProperty is BindableProperty b) return b.DefaultValue;
                return type.IsValueType ? Activator.CreateInstance(type) : null;
            }
            if (value is string s && type != typeof(string) && type != typeof(object))
                return TypeConversion.ConvertFromString(s, type, target?.TargetProperty as PropertyInfo);
            return value;
        }
    }

    public static class Extensions
    {
        /// <summary>Applies the XAML embedded in callingType's assembly whose x:Class is callingType to view.</summary>
        public static TXaml LoadFromXaml<TXaml>(this TXaml view, Type callingType)
        {
            XamlLoader.Load(view, callingType);
            return view;
        }

        /// <summary>Applies a XAML text to view.</summary>
        public static TXaml LoadFromXaml<TXaml>(this TXaml view, string xaml)
        {
            XamlLoader.Load(view, xaml);
            return view;
        }
    }
}

namespace Xamarin.Forms
{
    [ContentProperty(nameof(Value))]
    public sealed class On
    {
        [TypeConverter(typeof(ListStringTypeConverter))]
        public IList<string> Platform { get; set; }
        public object Value { get; set; }
    }

    /// <summary>A per-platform value; this app runs as Android (then Default).</summary>
    [ContentProperty(nameof(Platforms))]
    public class OnPlatform<T>
    {
        T _android, _ios, _default;
        bool _hasAndroid, _hasIos, _hasDefault;

        public OnPlatform() { }

        public T Android { get => _android; set { _android = value; _hasAndroid = true; } }
        public T iOS { get => _ios; set { _ios = value; _hasIos = true; } }
        public T Default { get => _default; set { _default = value; _hasDefault = true; } }
        public IList<On> Platforms { get; } = new List<On>();

        static T Convert(object value)
        {
            if (value is T t) return t;
            if (value == null) return default;
            if (value is string s) return (T)TypeConversion.ConvertFromString(s, typeof(T));
            if (TypeConversion.TryConvertValue(value, typeof(T), out var c)) return (T)c;
            throw new InvalidCastException($"Cannot convert {value} to {typeof(T)}");
        }

        internal T Resolve()
        {
            var platform = Device.RuntimePlatform;
            foreach (var on in Platforms)
                if (on.Platform != null && on.Platform.Contains(platform))
                    return Convert(on.Value);
            if (platform == Device.iOS && _hasIos) return _ios;
            if (platform == Device.Android && _hasAndroid) return _android;
            if (_hasDefault) return _default;
            return default;
        }

        public static implicit operator T(OnPlatform<T> onPlatform) => onPlatform.Resolve();
    }
}

namespace Xamarin.Forms.Xaml.Diagnostics
{
    /// <summary>Placeholder: the app only names this namespace in a using directive.</summary>
    static class DiagnosticsNamespace { }
}
