// Stand-in for the XamlG build task of Xamarin.Forms (InitializeComponent and x:Name fields): written for this app's XAML; not the maker's code.
using System;
using System.Collections.Generic;
using System.Collections.Immutable;
using System.Linq;
using System.Text;
using System.Xml;
using System.Xml.Linq;
using Microsoft.CodeAnalysis;
using Microsoft.CodeAnalysis.CSharp;
using Microsoft.CodeAnalysis.Text;

namespace Xamarin.Forms.Build
{
    /// <summary>
    /// For each AdditionalFile "*.xaml" whose root has x:Class="Ns.Name", emits the partial class with
    /// one field per x:Name (outside DataTemplate/ControlTemplate) and InitializeComponent(), which
    /// loads the XAML onto this and then sets the fields through FindByName.
    /// </summary>
    [Generator(LanguageNames.CSharp)]
    public sealed class XamlGenerator : IIncrementalGenerator
    {
        const string XamlNs = "http://schemas.microsoft.com/winfx/2009/xaml";
        const string FormsNs = "http://xamarin.com/schemas/2014/forms";
        const string ToolkitNs = "http://xamarin.com/schemas/2020/toolkit";
        const string McNs = "http://schemas.openxmlformats.org/markup-compatibility/2006";
        const string Tool = "\"Xamarin.Forms.Build\", \"1.0.0.0\"";

        static readonly string[] FormsNamespaces = { "Xamarin.Forms", "Xamarin.Forms.Shapes", "Xamarin.Forms.Maps" };
        static readonly string[] ToolkitNamespaces =
        {
            "Xamarin.CommunityToolkit.Behaviors", "Xamarin.CommunityToolkit.Converters",
            "Xamarin.CommunityToolkit.Effects", "Xamarin.CommunityToolkit.UI.Views",
        };

        static readonly DiagnosticDescriptor Malformed = new DiagnosticDescriptor(
            "XFB001", "Malformed XAML", "{0}: malformed XAML, no code generated for it: {1}",
            "Xamarin.Forms.Build", DiagnosticSeverity.Warning, isEnabledByDefault: true);

        static readonly DiagnosticDescriptor DuplicateClass = new DiagnosticDescriptor(
            "XFB002", "Duplicate x:Class", "{0}: x:Class '{1}' is already generated from {2}; this file is skipped",
            "Xamarin.Forms.Build", DiagnosticSeverity.Warning, isEnabledByDefault: true);

        static readonly DiagnosticDescriptor ClassNotFound = new DiagnosticDescriptor(
            "XFB003", "x:Class not declared", "{0}: x:Class '{1}' is not declared in the compilation; no code generated for it",
            "Xamarin.Forms.Build", DiagnosticSeverity.Warning, isEnabledByDefault: true);

        public void Initialize(IncrementalGeneratorInitializationContext context)
        {
            var files = context.AdditionalTextsProvider
                .Where(f => f.Path.EndsWith(".xaml", StringComparison.OrdinalIgnoreCase))
                .Select((f, ct) => Parse(f.Path, f.GetText(ct)?.ToString()))
                .Collect();
            context.RegisterSourceOutput(files.Combine(context.CompilationProvider),
                (spc, pair) => Emit(spc, pair.Left, pair.Right));
        }

        sealed class XamlFile
        {
            public string Path;
            public string ClassName;             // null: not a class XAML (no x:Class)
            public string Error;                 // set when the XML is malformed
            public int ErrorLine, ErrorColumn;   // 1-based, 0 when unknown
            public List<NamedElement> Names = new List<NamedElement>();
        }

        sealed class NamedElement
        {
            public string Name, XmlNamespace, TypeName, Modifier;
            public bool Generic;
        }

        static XamlFile Parse(string path, string text)
        {
            var file = new XamlFile { Path = path };
            XDocument doc;
            try
            {
                doc = XDocument.Parse(text ?? "", LoadOptions.SetLineInfo);
            }
            catch (XmlException e)
            {
                file.Error = e.Message;
                file.ErrorLine = e.LineNumber;
                file.ErrorColumn = e.LinePosition;
                return file;
            }
            var root = doc.Root;
            file.ClassName = (string)root.Attribute(XName.Get("Class", XamlNs));
            if (string.IsNullOrWhiteSpace(file.ClassName))
            {
                file.ClassName = null;
                return file;
            }
            file.ClassName = file.ClassName.Trim();

            // Elements of the namespaces listed in mc:Ignorable (design-time only) are skipped.
            var ignorable = new HashSet<string>();
            foreach (var prefix in ((string)root.Attribute(XName.Get("Ignorable", McNs)) ?? "")
                         .Split(new[] { ' ', '\t', '\r', '\n' }, StringSplitOptions.RemoveEmptyEntries))
            {
                var ns = root.GetNamespaceOfPrefix(prefix);
                if (ns != null)
                    ignorable.Add(ns.NamespaceName);
            }
            Walk(root, file.Names, ignorable);
            return file;
        }

        static void Walk(XElement element, List<NamedElement> names, HashSet<string> ignorable)
        {
            string ns = element.Name.NamespaceName, local = element.Name.LocalName;
            if (ignorable.Contains(ns))
                return;
            bool propertyElement = local.IndexOf('.') >= 0;
            if (!propertyElement)
            {
                var name = ((string)element.Attribute(XName.Get("Name", XamlNs)))?.Trim();
                if (!string.IsNullOrEmpty(name) && SyntaxFacts.IsValidIdentifier(name) && names.All(n => n.Name != name))
                {
                    names.Add(new NamedElement
                    {
                        Name = name,
                        XmlNamespace = ns,
                        TypeName = local,
                        Modifier = (string)element.Attribute(XName.Get("FieldModifier", XamlNs)),
                        Generic = element.Attribute(XName.Get("TypeArguments", XamlNs)) != null,
                    });
                }
                // Names inside a template belong to the template's instances, not to this class.
                if (local == "DataTemplate" || local == "ControlTemplate")
                    return;
            }
            foreach (var child in element.Elements())
                Walk(child, names, ignorable);
        }

        static void Emit(SourceProductionContext spc, ImmutableArray<XamlFile> files, Compilation compilation)
        {
            var done = new Dictionary<string, string>(StringComparer.Ordinal);
            foreach (var file in files)
            {
                spc.CancellationToken.ThrowIfCancellationRequested();
                if (file.Error != null)
                {
                    spc.ReportDiagnostic(Diagnostic.Create(Malformed, FileLocation(file), file.Path, file.Error));
                    continue;
                }
                if (file.ClassName == null)
                    continue;
                if (done.TryGetValue(file.ClassName, out var firstPath))
                {
                    spc.ReportDiagnostic(Diagnostic.Create(DuplicateClass, FileLocation(file), file.Path, file.ClassName, firstPath));
                    continue;
                }
                done.Add(file.ClassName, file.Path);
                if (compilation.GetTypeByMetadataName(file.ClassName) == null)
                {
                    spc.ReportDiagnostic(Diagnostic.Create(ClassNotFound, FileLocation(file), file.Path, file.ClassName));
                    continue;
                }
                spc.AddSource(file.ClassName + ".xaml.g.cs", SourceText.From(Generate(file, compilation), Encoding.UTF8));
            }
        }

        static Location FileLocation(XamlFile file)
        {
            var pos = new LinePosition(Math.Max(file.ErrorLine - 1, 0), Math.Max(file.ErrorColumn - 1, 0));
            return Location.Create(file.Path, default(TextSpan), new LinePositionSpan(pos, pos));
        }

        static string Generate(XamlFile file, Compilation compilation)
        {
            int dot = file.ClassName.LastIndexOf('.');
            string ns = dot < 0 ? null : file.ClassName.Substring(0, dot);
            string name = file.ClassName.Substring(dot + 1);
            string self = "global::" + file.ClassName;

            var sb = new StringBuilder();
            sb.AppendLine("// <auto-generated>");
            sb.AppendLine("// Generated by Xamarin.Forms.Build from " + System.IO.Path.GetFileName(file.Path) + ".");
            sb.AppendLine("// </auto-generated>");
            sb.AppendLine("#nullable disable");
            string indent = "";
            if (ns != null)
            {
                sb.AppendLine("namespace " + ns);
                sb.AppendLine("{");
                indent = "    ";
            }
            sb.AppendLine(indent + "partial class " + name);
            sb.AppendLine(indent + "{");

            var fields = file.Names.Select(n => new
            {
                Id = SyntaxFacts.GetKeywordKind(n.Name) != SyntaxKind.None ? "@" + n.Name : n.Name,
                n.Name,
                Type = ResolveType(compilation, n),
                Access = Access(n.Modifier),
            }).ToList();

            foreach (var f in fields)
            {
                sb.AppendLine(indent + "    [global::System.CodeDom.Compiler.GeneratedCode(" + Tool + ")]");
                sb.AppendLine(indent + "    " + f.Access + " " + f.Type + " " + f.Id + ";");
                sb.AppendLine();
            }
            sb.AppendLine(indent + "    [global::System.CodeDom.Compiler.GeneratedCode(" + Tool + ")]");
            sb.AppendLine(indent + "    private void InitializeComponent()");
            sb.AppendLine(indent + "    {");
            sb.AppendLine(indent + "        global::Xamarin.Forms.Xaml.Extensions.LoadFromXaml(this, typeof(" + self + "));");
            foreach (var f in fields)
                sb.AppendLine(indent + "        " + f.Id + " = global::Xamarin.Forms.NameScopeExtensions.FindByName<" + f.Type + ">(this, \"" + f.Name + "\");");
            sb.AppendLine(indent + "    }");
            sb.AppendLine(indent + "}");
            if (ns != null)
                sb.AppendLine("}");
            return sb.ToString();
        }

        static string Access(string modifier)
        {
            switch ((modifier ?? "").Trim().ToLowerInvariant())
            {
                case "public": return "public";
                case "internal":
                case "notpublic": return "internal";
                case "protected": return "protected";
                default: return "private";
            }
        }

        static string ResolveType(Compilation compilation, NamedElement element)
        {
            const string fallback = "global::System.Object";
            if (element.Generic)
                return fallback;
            IEnumerable<string> namespaces;
            string xmlns = element.XmlNamespace;
            if (xmlns == FormsNs)
                namespaces = FormsNamespaces;
            else if (xmlns == ToolkitNs)
                namespaces = ToolkitNamespaces;
            else if (xmlns == XamlNs)
                namespaces = new[] { "System" };
            else if (xmlns.StartsWith("clr-namespace:", StringComparison.Ordinal) || xmlns.StartsWith("using:", StringComparison.Ordinal))
                namespaces = new[] { xmlns.Substring(xmlns.IndexOf(':') + 1).Split(';')[0].Trim() };
            else
                return fallback;

            foreach (var ns in namespaces)
            {
                var type = compilation.GetTypeByMetadataName(ns.Length == 0 ? element.TypeName : ns + "." + element.TypeName);
                if (type != null)
                    return type.ToDisplayString(SymbolDisplayFormat.FullyQualifiedFormat);
            }
            return fallback;
        }
    }
}
