// Part of the XAML step of the stand-in build (stand-in for MAUI's XAML compiler): see XamlGenerator.cs.
namespace Maui.Xaml;

using System.Collections.Generic;
using System.Linq;
using System.Text;

// A markup extension as written in an attribute: {Name positional, Key=Value, Key={Nested ...}}, values may be quoted.
sealed class Markup
{
    public sealed class Value
    {
        public string? Text;
        public Markup? Nested;
    }

    public string Name = "";
    public readonly List<Value> Positional = new();
    public readonly List<KeyValuePair<string, Value>> Named = new();

    public Value? Get(string key) => Named.FirstOrDefault(kv => kv.Key == key).Value;

    public static Markup? Parse(string text)
    {
        var s = text.Trim();
        if (s.Length < 2 || s[0] != '{' || s[s.Length - 1] != '}') return null;
        var inner = s.Substring(1, s.Length - 2).Trim();
        var nameEnd = 0;
        while (nameEnd < inner.Length && !char.IsWhiteSpace(inner[nameEnd]) && inner[nameEnd] != ',') nameEnd++;
        var me = new Markup { Name = inner.Substring(0, nameEnd) };
        foreach (var part in Split(inner.Substring(nameEnd)))
        {
            var eq = TopLevelEquals(part);
            var raw = (eq < 0 ? part : part.Substring(eq + 1)).Trim();
            var value = raw.StartsWith("{") ? new Value { Nested = Parse(raw) } : new Value { Text = Unquote(raw) };
            if (value.Text == null && value.Nested == null) return null;
            if (eq < 0) me.Positional.Add(value);
            else me.Named.Add(new KeyValuePair<string, Value>(part.Substring(0, eq).Trim(), value));
        }
        return me;
    }

    static IEnumerable<string> Split(string args)
    {
        var depth = 0; char quote = '\0';
        var current = new StringBuilder();
        foreach (var c in args)
        {
            if (quote != '\0') { if (c == quote) quote = '\0'; current.Append(c); continue; }
            if (c == '\'' || c == '"') quote = c;
            else if (c == '{') depth++;
            else if (c == '}') depth--;
            else if (c == ',' && depth == 0) { if (current.ToString().Trim().Length > 0) yield return current.ToString(); current.Clear(); continue; }
            current.Append(c);
        }
        if (current.ToString().Trim().Length > 0) yield return current.ToString();
    }

    static int TopLevelEquals(string part)
    {
        for (var i = 0; i < part.Length; i++)
        {
            if (part[i] == '{' || part[i] == '\'' || part[i] == '"') return -1;
            if (part[i] == '=') return i;
        }
        return -1;
    }

    static string Unquote(string s) => s.Length >= 2 && (s[0] == '\'' || s[0] == '"') && s[s.Length - 1] == s[0] ? s.Substring(1, s.Length - 2) : s;
}
