// Stand-in for Xamarin.Forms.Xaml (the run-time XAML loader behind LoadFromXaml): written for this app's XAML; not the maker's code.
using System;
using System.Collections;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Linq.Expressions;
using System.Reflection;
using System.Text;
using System.Xml;
using System.Xml.Linq;
using Xamarin.Forms.Internals;

namespace Xamarin.Forms.Xaml
{
    /// <summary>Loads XAML onto existing objects. Unknown elements and attributes fail with a XamlParseException naming them.</summary>
    public static class XamlLoader
    {
        /// <summary>When set, an event handler missing on the root object is skipped instead of failing (for loading a XAML onto a plain page in tests).</summary>
        public static bool IgnoreMissingEventHandlers { get; set; }

        /// <summary>Finds the XAML embedded in callingType's assembly whose x:Class is callingType's full name, and applies it to view.</summary>
        public static void Load(object view, Type callingType)
        {
            if (view == null) throw new ArgumentNullException(nameof(view));
            if (callingType == null) throw new ArgumentNullException(nameof(callingType));
            var xaml = FindXaml(callingType) ?? throw new XamlParseException($"No embedded XAML resource with x:Class=\"{callingType.FullName}\" in {callingType.Assembly.GetName().Name}");
            new XamlReaderCore(view, callingType.Assembly).Load(xaml);
        }

        /// <summary>Applies a XAML text to view.</summary>
        public static void Load(object view, string xaml)
        {
            if (view == null) throw new ArgumentNullException(nameof(view));
            new XamlReaderCore(view, view.GetType().Assembly).Load(xaml);
        }

        static readonly ConcurrentDictionary<Assembly, Dictionary<string, string>> _byClass = new ConcurrentDictionary<Assembly, Dictionary<string, string>>();

        internal static string FindXaml(Type type)
        {
            var map = _byClass.GetOrAdd(type.Assembly, asm =>
            {
                var d = new Dictionary<string, string>();
                foreach (var name in asm.GetManifestResourceNames())
                {
                    if (!name.EndsWith(".xaml", StringComparison.OrdinalIgnoreCase)) continue;
                    string text;
                    using (var s = asm.GetManifestResourceStream(name))
                    {
                        if (s == null) continue;
                        using var r = new StreamReader(s, Encoding.UTF8);
                        text = r.ReadToEnd();
                    }
                    var cls = ReadClass(text);
                    if (cls != null && !d.ContainsKey(cls)) d[cls] = text;
                }
                return d;
            });
            return map.TryGetValue(type.FullName, out var xaml) ? xaml : null;
        }

        static string ReadClass(string xaml)
        {
            try
            {
                using var reader = XmlReader.Create(new StringReader(xaml), new XmlReaderSettings { DtdProcessing = DtdProcessing.Ignore });
                while (reader.Read())
                    if (reader.NodeType == XmlNodeType.Element)
                        return reader.GetAttribute("Class", XamlReaderCore.X2009);
            }
            catch (XmlException) { }
            return null;
        }
    }

    /// <summary>One load: the root object, its name scope and the objects being built.</summary>
    sealed class XamlReaderCore
    {
        internal const string XF2014 = "http://xamarin.com/schemas/2014/forms";
        internal const string X2009 = "http://schemas.microsoft.com/winfx/2009/xaml";
        internal const string X2006 = "http://schemas.microsoft.com/winfx/2006/xaml";
        internal const string XCT2020 = "http://xamarin.com/schemas/2020/toolkit";
        internal const string MC = "http://schemas.openxmlformats.org/markup-compatibility/2006";
        internal const string Design = "http://xamarin.com/schemas/2014/forms/design";

        static readonly string[] FormsNamespaces = { "Xamarin.Forms", "Xamarin.Forms.Shapes", "Xamarin.Forms.Xaml" };
        static readonly string[] ToolkitNamespaces =
        {
            "Xamarin.CommunityToolkit.Behaviors", "Xamarin.CommunityToolkit.Converters", "Xamarin.CommunityToolkit.Effects",
            "Xamarin.CommunityToolkit.UI.Views", "Xamarin.CommunityToolkit.Extensions", "Xamarin.CommunityToolkit.ObjectModel",
            "Xamarin.CommunityToolkit.Helpers", "Xamarin.CommunityToolkit",
        };

        /// <summary>
        /// Only these names resolve in the x: namespaces here, so an x:Array or x:Arguments element
        /// finds no type and fails with "Type ... not found", whereas Xamarin.Forms supports both
        /// x:Array and x:Arguments. Note that "Null", "Type", "Static" and "Reference" map to the
        /// markup extension classes themselves, so a markup value such as {x:Static ...} reaches
        /// them directly, and ResolveType's preferExtension lookup for "NameExtension" gives the
        /// same class.
        /// </summary>
        static readonly Dictionary<string, Type> XTypes = new Dictionary<string, Type>
        {
            ["String"] = typeof(string), ["Double"] = typeof(double), ["Int32"] = typeof(int), ["Int64"] = typeof(long),
            ["Int16"] = typeof(short), ["Boolean"] = typeof(bool), ["Object"] = typeof(object), ["Char"] = typeof(char),
            ["Byte"] = typeof(byte), ["Single"] = typeof(float), ["Decimal"] = typeof(decimal), ["TimeSpan"] = typeof(TimeSpan),
            ["DateTime"] = typeof(DateTime), ["Uri"] = typeof(Uri), ["Null"] = typeof(NullExtension), ["NullExtension"] = typeof(NullExtension),
            ["Type"] = typeof(TypeExtension), ["TypeExtension"] = typeof(TypeExtension), ["Static"] = typeof(StaticExtension),
            ["StaticExtension"] = typeof(StaticExtension), ["Reference"] = typeof(ReferenceExtension), ["ReferenceExtension"] = typeof(ReferenceExtension),
        };

        static readonly ConcurrentDictionary<string, Type> _typeCache = new ConcurrentDictionary<string, Type>();

        readonly object _root;
        readonly Assembly _callingAssembly;

        public XamlReaderCore(object root, Assembly callingAssembly)
        {
            _root = root;
            _callingAssembly = callingAssembly;
        }

        /// <summary>What a build step knows: the handler target, the name scope, and the objects being built (outermost first).</summary>
        sealed class Ctx
        {
            public object Root;
            public NameScope Scope;
            public List<object> Ancestors = new List<object>();
            public Ctx Clone() => new Ctx { Root = Root, Scope = Scope, Ancestors = new List<object>(Ancestors) };
        }

        public void Load(string xaml)
        {
            XDocument doc;
            try { doc = XDocument.Parse(xaml, LoadOptions.SetLineInfo); }
            catch (XmlException e) { throw new XamlParseException("The XAML is not well formed: " + e.Message, e); }
            var rootEl = doc.Root;
            var scope = _root is BindableObject rb && NameScope.GetNameScope(rb) is NameScope existing ? existing : new NameScope();
            if (_root is BindableObject b && NameScope.GetNameScope(b) == null) NameScope.SetNameScope(b, scope);
            var ctx = new Ctx { Root = _root, Scope = scope };
            var type = ResolveElementType(rootEl);
            if (type != null && !type.IsInstanceOfType(_root) && !(_root.GetType().IsAssignableFrom(type)))
                throw Error(rootEl, $"The root object ({_root.GetType().FullName}) is not a {type.FullName}");
            Apply(_root, rootEl, ctx, new HashSet<string>());
        }

        static XamlParseException Error(XObject node, string message, Exception inner = null)
        {
            var li = node as IXmlLineInfo;
            var where = li != null && li.HasLineInfo() ? $"Position {li.LineNumber}:{li.LinePosition}. " : "";
            return inner == null ? new XamlParseException(where + message) : new XamlParseException(where + message, inner);
        }

        // ---------- types ----------

        IEnumerable<Assembly> CandidateAssemblies()
        {
            var seen = new HashSet<Assembly>();
            foreach (var a in new[] { _callingAssembly, _root?.GetType().Assembly, typeof(Element).Assembly, Assembly.GetEntryAssembly() })
                if (a != null && seen.Add(a)) yield return a;
            foreach (var a in AppDomain.CurrentDomain.GetAssemblies())
                if (!a.IsDynamic && seen.Add(a)) yield return a;
            foreach (var a in seen.ToList())
            {
                AssemblyName[] refs;
                try { refs = a.GetReferencedAssemblies(); } catch { continue; }
                foreach (var r in refs)
                {
                    Assembly loaded = null;
                    try { loaded = Assembly.Load(r); } catch { }
                    if (loaded != null && seen.Add(loaded)) yield return loaded;
                }
            }
        }

        Type FindType(string fullName)
        {
            var key = (_callingAssembly?.FullName ?? "") + "|" + fullName;
            if (_typeCache.TryGetValue(key, out var cached)) return cached;
            Type found = null;
            foreach (var asm in CandidateAssemblies())
            {
                try { found = asm.GetType(fullName, false); } catch { found = null; }
                if (found != null) break;
            }
            _typeCache[key] = found;
            return found;
        }

        static IEnumerable<string> ClrNamespaces(string nsUri)
        {
            if (nsUri == XF2014 || string.IsNullOrEmpty(nsUri)) return FormsNamespaces;
            if (nsUri == XCT2020) return ToolkitNamespaces;
            if (nsUri.StartsWith("clr-namespace:", StringComparison.Ordinal) || nsUri.StartsWith("using:", StringComparison.Ordinal))
            {
                var body = nsUri.Substring(nsUri.IndexOf(':') + 1);
                var semi = body.IndexOf(';');
                return new[] { (semi >= 0 ? body.Substring(0, semi) : body).Trim() };
            }
            return Array.Empty<string>();
        }

        Type ResolveType(string nsUri, string name, IList<Type> typeArgs = null, bool preferExtension = false)
        {
            if (nsUri == X2009 || nsUri == X2006)
            {
                if (preferExtension && XTypes.TryGetValue(name + "Extension", out var xe)) return xe;
                return XTypes.TryGetValue(name, out var xt) ? xt : null;
            }
            var names = preferExtension ? new[] { name + "Extension", name } : new[] { name, name + "Extension" };
            foreach (var n in names)
            {
                foreach (var ns in ClrNamespaces(nsUri))
                {
                    var full = ns + "." + n + (typeArgs != null && typeArgs.Count > 0 ? "`" + typeArgs.Count : "");
                    var t = FindType(full);
                    if (t != null) return typeArgs != null && typeArgs.Count > 0 ? t.MakeGenericType(typeArgs.ToArray()) : t;
                }
            }
            return null;
        }

        /// <summary>Resolves "prefix:Name" or "Name" as seen from an element.</summary>
        Type ResolveQualifiedName(string qualified, XElement context)
        {
            qualified = qualified.Trim();
            string prefix = "", name = qualified;
            var colon = qualified.IndexOf(':');
            if (colon >= 0) { prefix = qualified.Substring(0, colon); name = qualified.Substring(colon + 1); }
            var ns = prefix.Length == 0 ? context.GetDefaultNamespace().NamespaceName : context.GetNamespaceOfPrefix(prefix)?.NamespaceName;
            if (ns == null) throw Error(context, $"Undeclared xmlns prefix '{prefix}'");
            return ResolveType(ns, name);
        }

        Type ResolveElementType(XElement el)
        {
            IList<Type> typeArgs = null;
            var ta = el.Attribute(XName.Get("TypeArguments", X2009));
            if (ta != null)
                typeArgs = ta.Value.Split(',').Select(s => ResolveQualifiedName(s, el) ?? throw Error(el, $"Type argument '{s}' not found")).ToList();
            return ResolveType(el.Name.NamespaceName, el.Name.LocalName, typeArgs);
        }

        // ---------- elements ----------

        static bool IsPropertyElement(XElement el) => el.Name.LocalName.Contains('.');

        bool IsIgnorable(XAttribute a, XElement el)
        {
            if (a.IsNamespaceDeclaration) return true;
            var ns = a.Name.NamespaceName;
            if (ns == MC || ns == Design) return true;
            if (ns.Length > 0 && ns != X2009 && ns != X2006)
            {
                // Prefixes listed in mc:Ignorable anywhere above.
                for (var e = el; e != null; e = e.Parent)
                {
                    var ign = e.Attribute(XName.Get("Ignorable", MC));
                    if (ign == null) continue;
                    foreach (var p in ign.Value.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries))
                        if (el.GetNamespaceOfPrefix(p)?.NamespaceName == ns) return true;
                }
            }
            return false;
        }

        object Build(XElement el, Ctx ctx, out string key)
        {
            key = el.Attribute(XName.Get("Key", X2009))?.Value;
            var type = ResolveElementType(el) ?? throw Error(el, $"Type {el.Name.LocalName} not found in xmlns {el.Name.NamespaceName}");

            if (type == typeof(DataTemplate) || type == typeof(ElementTemplate))
                return BuildTemplate(el, ctx);

            if (type == typeof(string)) return el.Value;
            if (type.IsPrimitive || type == typeof(decimal) || type == typeof(TimeSpan) || type == typeof(DateTime) || type == typeof(Uri))
            {
                try { return TypeConversion.ConvertFromString(el.Value.Trim(), type); }
                catch (Exception e) when (!(e is XamlParseException)) { throw Error(el, $"Cannot convert '{el.Value}' to {type.Name}", e); }
            }

            var consumed = new HashSet<string>();
            var obj = Create(type, el, consumed);
            Apply(obj, el, ctx, consumed);

            if (obj is IMarkupExtension ext)
            {
                try { return ext.ProvideValue(new ServiceProvider(this, ctx, el, ctx.Ancestors.LastOrDefault(), null)); }
                catch (XamlParseException) { throw; }
                catch (Exception e) { throw Error(el, $"{type.Name}: {e.Message}", e); }
            }
            return ResolveOnPlatform(obj, el);
        }

        object ResolveOnPlatform(object obj, XElement el)
        {
            if (obj != null && obj.GetType().IsGenericType && obj.GetType().GetGenericTypeDefinition() == typeof(OnPlatform<>))
            {
                try { return obj.GetType().GetMethod("Resolve", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(obj, null); }
                catch (TargetInvocationException e) { throw Error(el, "OnPlatform: " + e.InnerException?.Message, e.InnerException); }
            }
            return obj;
        }

        object Create(Type type, XElement el, HashSet<string> consumed)
        {
            try
            {
                if (type.IsValueType || type.GetConstructor(Type.EmptyTypes) != null)
                    return Activator.CreateInstance(type);
                // A constructor whose parameters are all given as attributes (Style/DataTrigger TargetType).
                foreach (var ctor in type.GetConstructors().OrderByDescending(c => c.GetParameters().Length))
                {
                    var ps = ctor.GetParameters();
                    var args = new object[ps.Length];
                    bool ok = true;
                    for (int i = 0; i < ps.Length && ok; i++)
                    {
                        // This stub pairs each constructor parameter with an unprefixed attribute
                        // of the same name, ignoring case, and tries the constructors with the
                        // most parameters first. Xamarin.Forms instead matches such arguments
                        // through the Parameter attribute on the constructor's parameters. For
                        // example, a Style whose constructor takes targetType is built from
                        // TargetType="Label", because the names differ only in case. That
                        // attribute's name then goes into consumed, so Apply does not set it a
                        // second time.
                        var attr = el.Attributes().FirstOrDefault(a => a.Name.NamespaceName.Length == 0 && string.Equals(a.Name.LocalName, ps[i].Name, StringComparison.OrdinalIgnoreCase));
                        if (attr == null) { ok = false; break; }
                        args[i] = ps[i].ParameterType == typeof(Type)
                            ? ResolveQualifiedName(attr.Value, el) ?? throw Error(el, $"Type '{attr.Value}' not found")
                            : TypeConversion.ConvertFromString(attr.Value, ps[i].ParameterType);
                    }
                    if (!ok) continue;
                    foreach (var p in ps)
                        consumed.Add(el.Attributes().First(a => a.Name.NamespaceName.Length == 0 && string.Equals(a.Name.LocalName, p.Name, StringComparison.OrdinalIgnoreCase)).Name.LocalName);
                    return ctor.Invoke(args);
                }
            }
            catch (TargetInvocationException e) { throw Error(el, $"Creating {type.Name} failed: {e.InnerException?.Message}", e.InnerException); }
            throw Error(el, $"No usable constructor for {type.FullName}");
        }

        DataTemplate BuildTemplate(XElement el, Ctx ctx)
        {
            foreach (var a in el.Attributes())
            {
                if (IsIgnorable(a, el)) continue;
                if (a.Name.NamespaceName == X2009 && (a.Name.LocalName == "Key" || a.Name.LocalName == "DataType" || a.Name.LocalName == "Name")) continue;
                throw Error(el, $"<DataTemplate>: unknown attribute '{a.Name.LocalName}'");
            }
            var content = el.Elements().Where(e => !IsPropertyElement(e)).ToList();
            if (content.Count > 1) throw Error(el, "A DataTemplate holds a single element");
            var snapshot = ctx.Clone();
            if (content.Count == 0) return new DataTemplate();
            var child = content[0];
            return new DataTemplate(() =>
            {
                var scope = new NameScope { Outer = snapshot.Scope };
                var tctx = new Ctx { Root = snapshot.Root, Scope = scope, Ancestors = new List<object>(snapshot.Ancestors) };
                var obj = Build(child, tctx, out _);
                if (obj is BindableObject bo) NameScope.SetNameScope(bo, scope);
                return obj;
            });
        }

        void Apply(object obj, XElement el, Ctx ctx, HashSet<string> consumed)
        {
            ctx.Ancestors.Add(obj);
            try
            {
                var nameAttr = el.Attribute(XName.Get("Name", X2009));
                if (nameAttr != null) RegisterName(obj, nameAttr.Value, el, ctx);

                foreach (var a in el.Attributes())
                {
                    if (IsIgnorable(a, el)) continue;
                    if (a.Name.NamespaceName == X2009 || a.Name.NamespaceName == X2006)
                    {
                        switch (a.Name.LocalName)
                        {
                            case "Class": case "Key": case "Name": case "DataType": case "TypeArguments":
                            case "FieldModifier": case "ClassModifier": case "Uid":
                                continue;
                            default:
                                // Any x: attribute not listed above, such as x:FactoryMethod,
                                // throws here, whereas Xamarin.Forms supports x:FactoryMethod
                                // together with x:Arguments.
                                throw Error(a, $"<{el.Name.LocalName}>: unsupported attribute x:{a.Name.LocalName}");
                        }
                    }
                    if (a.Name.NamespaceName.Length == 0 && consumed.Contains(a.Name.LocalName)) continue;
                    SetAttribute(obj, el, a, ctx);
                }

                var elements = el.Elements().ToList();
                if (elements.Count == 0)
                {
                    var text = string.Concat(el.Nodes().OfType<XText>().Select(t => t.Value));
                    if (!string.IsNullOrWhiteSpace(text))
                    {
                        var cp = ContentPropertyName(obj.GetType()) ?? throw Error(el, $"<{el.Name.LocalName}> has text but no content property");
                        SetMemberFromString(obj, el, cp, null, text.Trim(), ctx);
                    }
                }

                var content = new List<(object value, string key, XElement el)>();
                foreach (var child in elements)
                {
                    if (IsPropertyElement(child))
                    {
                        FlushContent(obj, el, content, ctx);
                        ApplyPropertyElement(obj, el, child, ctx);
                    }
                    else
                    {
                        var v = Build(child, ctx, out var key);
                        content.Add((v, key, child));
                    }
                }
                FlushContent(obj, el, content, ctx);

                if (obj is Setter setter) FinishSetter(setter, el, ctx);
            }
            finally
            {
                ctx.Ancestors.RemoveAt(ctx.Ancestors.Count - 1);
            }
        }

        void RegisterName(object obj, string name, XElement el, Ctx ctx)
        {
            if (obj is VisualState vs) { vs.Name = name; return; }
            if (obj is VisualStateGroup vg) { vg.Name = name; return; }
            if (ReferenceEquals(obj, ctx.Root) && ctx.Scope.FindByName(name) == obj) return;
            try { ctx.Scope.RegisterName(name, obj); }
            catch (ArgumentException e) { throw Error(el, e.Message, e); }
            if (obj is Element e2 && e2.StyleId == null) e2.StyleId = name;
        }

        static string ContentPropertyName(Type type)
            => type.GetCustomAttribute<ContentPropertyAttribute>(true)?.Name;

        void FlushContent(object obj, XElement el, List<(object value, string key, XElement el)> content, Ctx ctx)
        {
            if (content.Count == 0) return;
            var items = content.ToList();
            content.Clear();
            var cp = ContentPropertyName(obj.GetType());
            if (cp != null)
            {
                AssignToMember(obj, el, FindMember(obj, el, cp, null), items, ctx);
                return;
            }
            foreach (var (v, k, child) in items)
                AddToCollection(obj, v, k, child);
        }

        void ApplyPropertyElement(object obj, XElement parentEl, XElement propEl, Ctx ctx)
        {
            var local = propEl.Name.LocalName;
            var dot = local.IndexOf('.');
            var ownerName = local.Substring(0, dot);
            var propName = local.Substring(dot + 1);
            var ownerType = ownerName == parentEl.Name.LocalName && propEl.Name.Namespace == parentEl.Name.Namespace
                ? obj.GetType()
                : ResolveType(propEl.Name.NamespaceName, ownerName) ?? throw Error(propEl, $"Type {ownerName} not found");
            var member = ownerType.IsInstanceOfType(obj) || ownerType.IsAssignableFrom(obj.GetType())
                ? FindMember(obj, propEl, propName, null)
                : FindAttached(ownerType, propName, propEl);
            if (member == null) throw Error(propEl, $"<{parentEl.Name.LocalName}>: no property '{local}'");

            var children = propEl.Elements().ToList();
            if (children.Count == 0)
            {
                var text = propEl.Value;
                if (!string.IsNullOrWhiteSpace(text)) SetMemberValue(obj, propEl, member, text.Trim(), ctx, fromString: true);
                return;
            }
            var values = new List<(object, string, XElement)>();
            ctx.Ancestors.Add(new PropertyMarker(obj, member));
            try
            {
                foreach (var c in children)
                {
                    if (IsPropertyElement(c)) throw Error(c, $"Unexpected property element <{c.Name.LocalName}> inside <{local}>");
                    var v = Build(c, ctx, out var key);
                    values.Add((v, key, c));
                }
            }
            finally
            {
                ctx.Ancestors.RemoveAt(ctx.Ancestors.Count - 1);
            }
            AssignToMember(obj, propEl, member, values, ctx);
        }

        /// <summary>Marks, in the ancestors, the property whose value is being built.</summary>
        sealed class PropertyMarker
        {
            public PropertyMarker(object owner, Member member) { Owner = owner; Member = member; }
            public object Owner { get; }
            public Member Member { get; }
        }

        // ---------- members ----------

        sealed class Member
        {
            public BindableProperty Bindable;
            public PropertyInfo Clr;
            public string Name;
            public Type Type => Bindable?.ReturnType ?? Clr.PropertyType;
            public bool CanSet => Bindable != null ? !Bindable.IsReadOnly : Clr.CanWrite && Clr.SetMethod != null && Clr.SetMethod.IsPublic;

            public object Get(object obj) => Bindable != null ? ((BindableObject)obj).GetValue(Bindable) : Clr.GetValue(obj);
        }

        static PropertyInfo FindClr(Type type, string name)
        {
            for (var t = type; t != null; t = t.BaseType)
            {
                var p = t.GetProperty(name, BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly);
                if (p != null && p.GetIndexParameters().Length == 0) return p;
            }
            return null;
        }

        Member FindMember(object obj, XObject node, string name, Type ownerHint)
        {
            var type = obj.GetType();
            var clr = FindClr(type, name);
            BindableProperty bp = obj is BindableObject ? BindableProperty.Find(type, name) : null;
            // A CLR property declared below the bindable property's owner wins (a subclass redefining the name).
            if (bp != null && clr != null && clr.DeclaringType != null && bp.DeclaringType.IsAssignableFrom(clr.DeclaringType) && clr.DeclaringType != bp.DeclaringType
                && BindableProperty.Find(clr.DeclaringType, name) != bp)
                bp = null;
            if (bp != null && bp.PropertyName != name) bp = null;
            if (bp == null && clr == null) return null;
            return new Member { Bindable = bp, Clr = clr, Name = name };
        }

        Member FindAttached(Type ownerType, string name, XObject node)
        {
            var bp = BindableProperty.Find(ownerType, name);
            if (bp == null) return null;
            return new Member { Bindable = bp, Name = ownerType.Name + "." + name };
        }

        void SetAttribute(object obj, XElement el, XAttribute a, Ctx ctx)
        {
            var local = a.Name.LocalName;
            var nsUri = a.Name.NamespaceName;
            if (local.Contains('.'))
            {
                var dot = local.IndexOf('.');
                var ownerName = local.Substring(0, dot);
                var propName = local.Substring(dot + 1);
                var ownerNs = nsUri.Length == 0 ? el.GetDefaultNamespace().NamespaceName : nsUri;
                var ownerType = ResolveType(ownerNs, ownerName) ?? throw Error(a, $"<{el.Name.LocalName}>: type {ownerName} of attribute '{local}' not found");
                Member m = FindAttached(ownerType, propName, a);
                if (m == null && ownerType.IsInstanceOfType(obj)) m = FindMember(obj, a, propName, ownerType);
                if (m == null) throw Error(a, $"<{el.Name.LocalName}>: unknown attribute '{local}'");
                if (m.Bindable != null && !(obj is BindableObject)) throw Error(a, $"<{el.Name.LocalName}>: attached property '{local}' needs a BindableObject");
                SetMemberValue(obj, a, m, a.Value, ctx, fromString: true);
                return;
            }
            if (nsUri.Length != 0) throw Error(a, $"<{el.Name.LocalName}>: unknown attribute '{a.Name}'");

            var ev = obj.GetType().GetEvent(local, BindingFlags.Public | BindingFlags.Instance);
            if (ev != null && FindMember(obj, a, local, null) == null)
            {
                WireEvent(obj, ev, a.Value, a, ctx);
                return;
            }
            SetMemberFromString(obj, el, local, a, a.Value, ctx);
        }

        void SetMemberFromString(object obj, XElement el, string name, XObject node, string value, Ctx ctx)
        {
            var m = FindMember(obj, (XObject)node ?? el, name, null);
            if (m == null) throw Error((XObject)node ?? el, $"<{el.Name.LocalName}>: unknown attribute '{name}'");
            SetMemberValue(obj, (XObject)node ?? el, m, value, ctx, fromString: true);
        }

        static bool IsMarkup(string s) => s != null && s.StartsWith("{", StringComparison.Ordinal) && !s.StartsWith("{}", StringComparison.Ordinal);

        void SetMemberValue(object obj, XObject node, Member m, object raw, Ctx ctx, bool fromString)
        {
            object value = raw;
            var el = node as XElement ?? node.Parent;
            if (fromString && raw is string s)
            {
                if (IsMarkup(s))
                    value = EvaluateMarkup(s, el, ctx, obj, m);
                else
                {
                    if (s.StartsWith("{}", StringComparison.Ordinal)) s = s.Substring(2);
                    if (obj is Setter && m.Name == nameof(Setter.Property))
                    {
                        ((Setter)obj).Property = ResolveSetterProperty(s, el, ctx);
                        return;
                    }
                    if (obj is Setter && m.Name == nameof(Setter.Value))
                    {
                        ((Setter)obj).Value = s;
                        return;
                    }
                    try
                    {
                        value = m.Type == typeof(Type)
                            ? ResolveQualifiedName(s, el) ?? throw Error(node, $"Type '{s}' not found")
                            : TypeConversion.ConvertFromString(s, m.Type, m.Clr, q => ResolveQualifiedName(q, el));
                    }
                    catch (XamlParseException) { throw; }
                    catch (Exception e)
                    {
                        throw Error(node, $"<{el?.Name.LocalName}>: cannot convert \"{s}\" for {m.Name} ({m.Type.Name}): {e.Message}", e);
                    }
                }
            }
            Assign(obj, node, m, value);
        }

        void Assign(object obj, XObject node, Member m, object value)
        {
            try
            {
                if (value is BindingBase binding && (m.Bindable != null ? !typeof(BindingBase).IsAssignableFrom(m.Type) : !m.Type.IsInstanceOfType(value)))
                {
                    if (m.Bindable == null || !(obj is BindableObject bo))
                        throw Error(node, $"Cannot bind {m.Name}: not a bindable property");
                    bo.SetBinding(m.Bindable, binding);
                    return;
                }
                if (value != null && !m.Type.IsInstanceOfType(value))
                {
                    if (value is string str) value = TypeConversion.ConvertFromString(str, m.Type, m.Clr);
                    else if (TypeConversion.TryConvertValue(value, m.Type, out var c)) value = c;
                    else throw Error(node, $"Cannot assign a {value.GetType().Name} to {m.Name} ({m.Type.Name})");
                }
                if (m.Bindable != null)
                {
                    if (m.Bindable.IsReadOnly) throw Error(node, $"{m.Name} is read-only");
                    ((BindableObject)obj).SetValue(m.Bindable, value);
                }
                else
                {
                    if (!m.CanSet) throw Error(node, $"{m.Name} is read-only");
                    m.Clr.SetValue(obj, value);
                }
            }
            catch (XamlParseException) { throw; }
            catch (TargetInvocationException e) { throw Error(node, $"Setting {m.Name} failed: {e.InnerException?.Message}", e.InnerException); }
            catch (Exception e) { throw Error(node, $"Setting {m.Name} failed: {e.Message}", e); }
        }

        static bool IsCollection(Type t) => typeof(IList).IsAssignableFrom(t) || typeof(IDictionary).IsAssignableFrom(t) || typeof(ResourceDictionary).IsAssignableFrom(t)
            || t.GetInterfaces().Concat(t.IsInterface ? new[] { t } : Array.Empty<Type>()).Any(i => i.IsGenericType && i.GetGenericTypeDefinition() == typeof(ICollection<>));

        void AssignToMember(object obj, XElement node, Member m, List<(object value, string key, XElement el)> values, Ctx ctx)
        {
            var type = m.Type;
            if (values.Count == 1 && values[0].value != null && type.IsInstanceOfType(values[0].value) && values[0].key == null)
            {
                Assign(obj, node, m, values[0].value);
                return;
            }
            if (values.Count == 1 && !IsCollection(type))
            {
                Assign(obj, node, m, values[0].value);
                return;
            }
            var current = m.Get(obj);
            bool created = false;
            if (current == null)
            {
                Type concrete = type;
                if (type.IsInterface && type.IsGenericType)
                    concrete = typeof(List<>).MakeGenericType(type.GetGenericArguments()[0]);
                if (concrete.IsAbstract || concrete.GetConstructor(Type.EmptyTypes) == null)
                    throw Error(node, $"{m.Name} is empty and can't be filled");
                current = Activator.CreateInstance(concrete);
                created = true;
            }
            foreach (var (v, k, c) in values)
                AddToCollection(current, v, k, c);
            if (created) Assign(obj, node, m, current);
        }

        void AddToCollection(object collection, object value, string key, XElement node)
        {
            try
            {
                if (collection is ResourceDictionary rd)
                {
                    if (key != null) rd.Add(key, value);
                    else if (value is Style style) rd.Add(style);
                    else if (value is ResourceDictionary merged) rd.Add(merged);
                    else throw Error(node, $"Resource <{node.Name.LocalName}> needs an x:Key");
                    return;
                }
                if (collection is IDictionary dict)
                {
                    if (key == null) throw Error(node, $"<{node.Name.LocalName}> needs an x:Key");
                    dict.Add(key, value);
                    return;
                }
                if (collection is IList list)
                {
                    list.Add(value);
                    return;
                }
                var add = collection.GetType().GetMethods().FirstOrDefault(mi => mi.Name == "Add" && mi.GetParameters().Length == 1
                    && (value == null || mi.GetParameters()[0].ParameterType.IsInstanceOfType(value)));
                if (add == null) throw Error(node, $"<{node.Name.LocalName}> can't be added to a {collection.GetType().Name}");
                add.Invoke(collection, new[] { value });
            }
            catch (XamlParseException) { throw; }
            catch (TargetInvocationException e) { throw Error(node, $"Adding <{node.Name.LocalName}> failed: {e.InnerException?.Message}", e.InnerException); }
            catch (Exception e) { throw Error(node, $"Adding <{node.Name.LocalName}> failed: {e.Message}", e); }
        }

        // ---------- setters ----------

        Type SetterTargetType(Ctx ctx)
        {
            for (int i = ctx.Ancestors.Count - 1; i >= 0; i--)
            {
                switch (ctx.Ancestors[i])
                {
                    case Style s: return s.TargetType;
                    case TriggerBase t: return t.TargetType;
                    case VisualState vs when vs.TargetType != null: return vs.TargetType;
                    case VisualStateGroup vg when vg.TargetType != null: return vg.TargetType;
                }
            }
            return null;
        }

        BindableProperty ResolveSetterProperty(string value, XElement el, Ctx ctx)
        {
            value = value.Trim();
            var dot = value.LastIndexOf('.');
            BindableProperty bp;
            if (dot > 0)
            {
                var owner = ResolveQualifiedName(value.Substring(0, dot), el) ?? throw Error(el, $"Setter: type '{value.Substring(0, dot)}' not found");
                bp = BindableProperty.Find(owner, value.Substring(dot + 1));
            }
            else
            {
                var target = SetterTargetType(ctx) ?? throw Error(el, $"Setter Property=\"{value}\" needs a TargetType");
                bp = BindableProperty.Find(target, value);
            }
            return bp ?? throw Error(el, $"Setter: no bindable property '{value}'");
        }

        void FinishSetter(Setter setter, XElement el, Ctx ctx)
        {
            if (setter.Property == null) throw Error(el, "Setter without Property");
            if (setter.Value is string s)
            {
                var t = setter.Property.ReturnType;
                if (t == typeof(string) || t == typeof(object)) return;
                try { setter.Value = TypeConversion.ConvertFromString(s, t, null, q => ResolveQualifiedName(q, el)); }
                catch (Exception e) { throw Error(el, $"Setter {setter.Property.PropertyName}: cannot convert \"{s}\" to {t.Name}", e); }
            }
        }

        // ---------- events ----------

        void WireEvent(object obj, EventInfo ev, string handlerName, XObject node, Ctx ctx)
        {
            var root = ctx.Root;
            var invoke = ev.EventHandlerType.GetMethod("Invoke");
            var eps = invoke.GetParameters();
            MethodInfo method = null;
            for (var t = root.GetType(); t != null && method == null; t = t.BaseType)
            {
                var candidates = t.GetMethods(BindingFlags.Instance | BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                    .Where(mi => mi.Name == handlerName && mi.GetParameters().Length == eps.Length).ToList();
                // As a delegate allows: each parameter of the handler must take the event's argument.
                method = candidates.FirstOrDefault(mi => mi.GetParameters().Select((p, i) => p.ParameterType.IsAssignableFrom(eps[i].ParameterType)).All(x => x));
            }
            if (method == null)
            {
                // When IgnoreMissingEventHandlers is set, this stub leaves the event unwired and
                // loading goes on. Xamarin.Forms has no such switch and reports a
                // XamlParseException for a handler that cannot be found.
                if (XamlLoader.IgnoreMissingEventHandlers) return;
                throw Error(node, $"No method {handlerName} with correct signature found on type {root.GetType().FullName}");
            }
            var handler = method.IsStatic ? Delegate.CreateDelegate(ev.EventHandlerType, method) : Delegate.CreateDelegate(ev.EventHandlerType, root, method);
            ev.AddEventHandler(obj, handler);
        }

        // ---------- markup extensions ----------

        object EvaluateMarkup(string text, XElement el, Ctx ctx, object target, Member member)
        {
            int pos = 0;
            try
            {
                var v = ParseMarkup(text, ref pos, el, ctx, target, member);
                return v;
            }
            catch (XamlParseException) { throw; }
            catch (Exception e)
            {
                throw Error(el, $"<{el?.Name.LocalName}> {member?.Name}=\"{text}\": {e.Message}", e);
            }
        }

        static void SkipWs(string s, ref int pos)
        {
            while (pos < s.Length && char.IsWhiteSpace(s[pos])) pos++;
        }

        object ParseMarkup(string s, ref int pos, XElement el, Ctx ctx, object target, Member member)
        {
            SkipWs(s, ref pos);
            if (s[pos] != '{') throw Error(el, $"Markup extension expected in '{s}'");
            pos++;
            SkipWs(s, ref pos);
            int start = pos;
            while (pos < s.Length && !char.IsWhiteSpace(s[pos]) && s[pos] != '}' && s[pos] != ',') pos++;
            var typeName = s.Substring(start, pos - start);
            string prefix = "", name = typeName;
            var colon = typeName.IndexOf(':');
            if (colon >= 0) { prefix = typeName.Substring(0, colon); name = typeName.Substring(colon + 1); }
            var ns = prefix.Length == 0 ? el.GetDefaultNamespace().NamespaceName : el.GetNamespaceOfPrefix(prefix)?.NamespaceName
                ?? throw Error(el, $"Undeclared xmlns prefix '{prefix}' in '{s}'");
            var extType = ResolveType(ns, name, preferExtension: true) ?? throw Error(el, $"Markup extension {typeName} not found");
            if (!typeof(IMarkupExtension).IsAssignableFrom(extType)) throw Error(el, $"{typeName} is not a markup extension");
            var ext = Activator.CreateInstance(extType);

            var positional = new List<object>();
            while (true)
            {
                SkipWs(s, ref pos);
                if (pos >= s.Length) throw Error(el, $"Unterminated markup extension '{s}'");
                if (s[pos] == '}') { pos++; break; }
                if (s[pos] == ',') { pos++; continue; }
                // key=value or a positional value
                int save = pos;
                string key = null;
                int p = pos;
                while (p < s.Length && (char.IsLetterOrDigit(s[p]) || s[p] == '_' || s[p] == '.' || s[p] == ':')) p++;
                int q = p;
                while (q < s.Length && char.IsWhiteSpace(s[q])) q++;
                if (q < s.Length && s[q] == '=' && p > pos)
                {
                    key = s.Substring(pos, p - pos);
                    pos = q + 1;
                }
                else pos = save;
                var value = ParseMarkupValue(s, ref pos, el, ctx, target, member);
                if (key == null) positional.Add(value);
                else SetExtensionProperty(ext, key, value, el);
            }
            if (positional.Count > 0)
            {
                var cp = ContentPropertyName(extType);
                if (cp == null || positional.Count > 1) throw Error(el, $"{typeName}: unexpected positional argument");
                SetExtensionProperty(ext, cp, positional[0], el);
            }
            return ((IMarkupExtension)ext).ProvideValue(new ServiceProvider(this, ctx, el, target, member));
        }

        object ParseMarkupValue(string s, ref int pos, XElement el, Ctx ctx, object target, Member member)
        {
            SkipWs(s, ref pos);
            if (pos < s.Length && s[pos] == '{')
            {
                if (pos + 1 < s.Length && s[pos + 1] == '}')
                {
                    pos += 2;
                    return ReadRaw(s, ref pos);
                }
                return ParseMarkup(s, ref pos, el, ctx, null, null);
            }
            if (pos < s.Length && (s[pos] == '\'' || s[pos] == '"'))
            {
                var quote = s[pos++];
                var sb = new StringBuilder();
                while (pos < s.Length && s[pos] != quote)
                {
                    if (s[pos] == '\\' && pos + 1 < s.Length) pos++;
                    sb.Append(s[pos++]);
                }
                if (pos >= s.Length) throw Error(el, $"Unterminated quote in '{s}'");
                pos++;
                return sb.ToString();
            }
            return ReadRaw(s, ref pos);
        }

        static string ReadRaw(string s, ref int pos)
        {
            var sb = new StringBuilder();
            int depth = 0;
            while (pos < s.Length)
            {
                var c = s[pos];
                if (c == '\\' && pos + 1 < s.Length) { sb.Append(s[pos + 1]); pos += 2; continue; }
                if (depth == 0 && (c == ',' || c == '}')) break;
                if (c == '{') depth++;
                if (c == '}') depth--;
                sb.Append(c);
                pos++;
            }
            return sb.ToString().Trim();
        }

        void SetExtensionProperty(object ext, string name, object value, XElement el)
        {
            var p = FindClr(ext.GetType(), name) ?? throw Error(el, $"{ext.GetType().Name}: unknown property '{name}'");
            if (value is string str && p.PropertyType != typeof(string) && p.PropertyType != typeof(object))
            {
                try
                {
                    value = p.PropertyType == typeof(Type)
                        ? ResolveQualifiedName(str, el) ?? throw Error(el, $"Type '{str}' not found")
                        : TypeConversion.ConvertFromString(str, p.PropertyType, p, q => ResolveQualifiedName(q, el));
                }
                catch (XamlParseException) { throw; }
                catch (Exception e) { throw Error(el, $"{ext.GetType().Name}.{name}: cannot convert \"{str}\": {e.Message}", e); }
            }
            else if (value != null && !p.PropertyType.IsInstanceOfType(value))
            {
                if (!TypeConversion.TryConvertValue(value, p.PropertyType, out var c))
                    throw Error(el, $"{ext.GetType().Name}.{name}: a {value.GetType().Name} doesn't fit {p.PropertyType.Name}");
                value = c;
            }
            p.SetValue(ext, value);
        }

        // ---------- services ----------

        bool TryFindResource(Ctx ctx, string key, out object value)
        {
            for (int i = ctx.Ancestors.Count - 1; i >= 0; i--)
            {
                var a = ctx.Ancestors[i];
                if (a is ResourceDictionary rd && rd.TryGetValue(key, out value)) return true;
                if (a is IResourcesProvider p && p.IsResourcesCreated && p.Resources.TryGetValue(key, out value)) return true;
            }
            if (ctx.Root is Element rootElement)
            {
                foreach (var rd in ResourceLookup.Chain(rootElement))
                    if (rd.TryGetValue(key, out value)) return true;
            }
            else if (Application.Current != null && Application.Current.Resources.TryGetValue(key, out value))
                return true;
            value = null;
            return false;
        }

        sealed class ServiceProvider : IServiceProvider, IProvideValueTarget, IXamlTypeResolver, IRootObjectProvider, IReferenceProvider, IResourceFinder
        {
            readonly XamlReaderCore _reader;
            readonly Ctx _ctx;
            readonly XElement _el;
            readonly object _target;
            readonly Member _member;

            public ServiceProvider(XamlReaderCore reader, Ctx ctx, XElement el, object target, Member member)
            {
                _reader = reader;
                _ctx = ctx;
                _el = el;
                _target = target;
                _member = member;
                if (target is PropertyMarker pm)
                {
                    _target = pm.Owner;
                    _member = pm.Member;
                }
            }

            public object GetService(Type serviceType)
            {
                if (serviceType.IsInstanceOfType(this)) return this;
                return null;
            }

            public object TargetObject => _target;
            public object TargetProperty => (object)_member?.Bindable ?? _member?.Clr;
            public object RootObject => _ctx.Root;

            public Type Resolve(string qualifiedTypeName, IServiceProvider serviceProvider = null)
                => _reader.ResolveQualifiedName(qualifiedTypeName, _el) ?? throw Error(_el, $"Type {qualifiedTypeName} not found");

            public bool TryResolve(string qualifiedTypeName, out Type type)
            {
                type = _reader.ResolveQualifiedName(qualifiedTypeName, _el);
                return type != null;
            }

            public object FindByName(string name) => _ctx.Scope.FindByNameInChain(name);

            public bool TryFindResource(string key, out object value) => _reader.TryFindResource(_ctx, key, out value);
        }
    }
}
