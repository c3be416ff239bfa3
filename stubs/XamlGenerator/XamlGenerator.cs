// Stand-in for MAUI's XAML source generator, not the real one. For each .xaml with x:Class (an AdditionalFile) it
// emits the partial class with the root element's base type, a field for each x:Name typed by its element, and
// InitializeComponent(). That method sets the page's Title and adds a Shell's <ShellContent> items, and does
// nothing more: inflating the page content is MAUI's work on a phone.
using System;
using System.Linq;
using System.Text;
using System.Xml.Linq;
using Microsoft.CodeAnalysis;

namespace XamlGenerator
{
    [Generator]
    public class XamlClassGenerator : IIncrementalGenerator
    {
        private const string MauiNamespace = "http://schemas.microsoft.com/dotnet/2021/maui";
        private const string XamlNamespace = "http://schemas.microsoft.com/winfx/2009/xaml";

        public void Initialize(IncrementalGeneratorInitializationContext context)
        {
            var files = context.AdditionalTextsProvider
                .Where(file => file.Path.EndsWith(".xaml", StringComparison.OrdinalIgnoreCase))
                .Select((file, token) => file.GetText(token)?.ToString() ?? "");

            context.RegisterSourceOutput(files, (output, text) =>
            {
                XElement root = XDocument.Parse(text).Root!;
                string? xClass = (string?)root.Attribute(XName.Get("Class", XamlNamespace));
                if (xClass != null)
                    output.AddSource(xClass + ".xaml.g.cs", Generate(root, xClass));
            });
        }

        private static string Generate(XElement root, string xClass)
        {
            int dot = xClass.LastIndexOf('.');
            var source = new StringBuilder("#pragma warning disable\n#nullable disable\n");
            source.AppendLine($"namespace {xClass.Substring(0, dot)}\n{{");
            source.AppendLine($"    partial class {xClass.Substring(dot + 1)} : {TypeOf(root.Name)}\n    {{");

            foreach (XElement named in root.Descendants().Where(e => e.Attribute(XName.Get("Name", XamlNamespace)) != null))
                source.AppendLine($"        private {TypeOf(named.Name)} {named.Attribute(XName.Get("Name", XamlNamespace))!.Value};");

            source.AppendLine("        private void InitializeComponent()\n        {");
            if ((string?)root.Attribute("Title") is string title)
                source.AppendLine($"            Title = \"{title}\";");
            if (root.Name == XName.Get("Shell", MauiNamespace))
            {
                foreach (XElement content in root.Descendants(XName.Get("ShellContent", MauiNamespace)))
                {
                    string template = ((string?)content.Attribute("ContentTemplate") ?? "").Trim('{', '}');
                    string[] prefixed = template.Substring(template.IndexOf(' ') + 1).Split(':');
                    XName page = XName.Get(prefixed[1], root.GetNamespaceOfPrefix(prefixed[0])!.NamespaceName);
                    source.AppendLine($"            Items.Add(new global::Microsoft.Maui.Controls.ShellContent {{ " +
                        $"Title = \"{(string?)content.Attribute("Title")}\", Route = \"{(string?)content.Attribute("Route")}\", " +
                        $"ContentTemplate = new global::Microsoft.Maui.Controls.DataTemplate(typeof({TypeOf(page)})) }});");
                }
            }
            source.AppendLine("        }\n    }\n}");
            return source.ToString();
        }

        // MAUI's own xmlns is Microsoft.Maui.Controls; "clr-namespace:N;assembly=A" is N
        private static string TypeOf(XName name)
        {
            string ns = name.NamespaceName == MauiNamespace
                ? "Microsoft.Maui.Controls"
                : name.NamespaceName.Split(';')[0].Substring("clr-namespace:".Length);
            return $"global::{ns}.{name.LocalName}";
        }
    }
}
