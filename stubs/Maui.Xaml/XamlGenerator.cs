// The XAML step of the stand-in build (stand-in for MAUI's XAML compiler): for each .xaml given as AdditionalFiles,
// the class of x:Class gets its base type (the root element), one field per x:Name and InitializeComponent().
// A .xaml without x:Class becomes public class <RootNamespace>.<folders>.<FileName>, filled by its constructor: merge it with <ResourceDictionary Source="Resources/Styles/X.xaml" /> (as in the MAUI build) or new it.
namespace Maui.Xaml;

using System;
using System.Collections.Generic;
using System.Collections.Immutable;
using System.IO;
using System.Linq;
using System.Xml;
using System.Xml.Linq;
using Microsoft.CodeAnalysis;
using Microsoft.CodeAnalysis.Text;

[Generator(LanguageNames.CSharp)]
public sealed class XamlGenerator : IIncrementalGenerator
{
    public void Initialize(IncrementalGeneratorInitializationContext context)
    {
        context.RegisterPostInitializationOutput(c => c.AddSource("XamlRuntime.g.cs", Runtime.Source));
        var files = context.AdditionalTextsProvider
            .Where(t => t.Path.EndsWith(".xaml", StringComparison.OrdinalIgnoreCase))
            .Select((t, ct) => new XamlFile(t.Path, t.GetText(ct)?.ToString() ?? ""))
            .Collect();
        var options = context.AnalyzerConfigOptionsProvider.Select((p, _) =>
        {
            p.GlobalOptions.TryGetValue("build_property.rootnamespace", out var ns);
            p.GlobalOptions.TryGetValue("build_property.projectdir", out var dir);
            return new ProjectInfo(ns ?? "", dir ?? "");
        });
        context.RegisterSourceOutput(files.Combine(options).Combine(context.CompilationProvider),
            (spc, input) => Generate(spc, input.Right, input.Left.Left, input.Left.Right));
    }

    static void Generate(SourceProductionContext spc, Compilation compilation, ImmutableArray<XamlFile> files, ProjectInfo project)
    {
        var docs = new List<(XamlFile File, string Rel, XDocument Doc, string Class)>();
        foreach (var f in files.OrderBy(f => f.Path, StringComparer.Ordinal))
        {
            XDocument doc;
            try { doc = XDocument.Parse(f.Text, LoadOptions.SetLineInfo); }
            catch (XmlException e) { spc.ReportDiagnostic(Diagnostic.Create(Emitter.Rule, Location.Create(f.Path, default, default), $"{e.Message}")); continue; }
            var root = doc.Root!;
            if (!root.Attributes().Any(a => a.IsNamespaceDeclaration && a.Value == Emitter.MauiNs)) continue;
            var rel = Relative(f.Path, project.ProjectDir);
            var cls = root.Attribute(XName.Get("Class", Emitter.XNs))?.Value ?? ClassFromPath(project.RootNamespace, rel);
            docs.Add((f, rel, doc, cls));
        }
        var sources = docs.ToDictionary(d => d.Rel, d => d.Class, StringComparer.OrdinalIgnoreCase);
        // The classes that get their base type here, so that members inherited through it are found in other files.
        var bases = new Dictionary<string, INamedTypeSymbol>();
        foreach (var d in docs)
            if (new Emitter(compilation, spc, d.File.Path, d.Rel, sources, bases).RootType(d.Doc.Root!) is { } t) bases[d.Class] = t;
        foreach (var d in docs)
        {
            var emitter = new Emitter(compilation, spc, d.File.Path, d.Rel, sources, bases);
            var code = emitter.Emit(d.Doc.Root!, d.Class, d.Doc.Root!.Attribute(XName.Get("Class", Emitter.XNs)) == null);
            if (code != null) spc.AddSource(d.Rel.Replace('/', '.').Replace('\\', '.') + ".g.cs", SourceText.From(code, System.Text.Encoding.UTF8));
        }
    }

    static string Relative(string path, string projectDir)
    {
        var p = path.Replace('\\', '/');
        var dir = projectDir.Replace('\\', '/');
        if (dir.Length > 0 && !dir.EndsWith("/")) dir += "/";
        return dir.Length > 0 && p.StartsWith(dir, StringComparison.OrdinalIgnoreCase) ? p.Substring(dir.Length) : Path.GetFileName(p);
    }

    static string ClassFromPath(string rootNamespace, string rel)
    {
        var parts = rel.Substring(0, rel.Length - ".xaml".Length).Split('/').Select(Emitter.Identifier);
        return string.Join(".", new[] { rootNamespace }.Where(s => s.Length > 0).Concat(parts));
    }
}

sealed record XamlFile(string Path, string Text);
sealed record ProjectInfo(string RootNamespace, string ProjectDir);
