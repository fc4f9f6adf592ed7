// Stand-in for the bindings of Microsoft.Maui.Controls: descriptions kept on the target, never evaluated.
namespace Microsoft.Maui.Controls;

using System.Globalization;

public interface IValueConverter
{
    object? Convert(object? value, Type targetType, object? parameter, CultureInfo culture);
    object? ConvertBack(object? value, Type targetType, object? parameter, CultureInfo culture);
}

public interface IMultiValueConverter
{
    object? Convert(object[] values, Type targetType, object? parameter, CultureInfo culture);
    object[]? ConvertBack(object? value, Type[] targetTypes, object? parameter, CultureInfo culture);
}

public abstract class BindingBase
{
    public BindingMode Mode { get; set; }
    public string? StringFormat { get; set; }
}

public sealed class Binding : BindingBase
{
    public const string SelfPath = ".";
    public Binding() { }
    /// <summary>
    /// A null or blank path is stored as given, whereas MAUI's constructor throws
    /// ArgumentNullException or ArgumentException for it.
    /// </summary>
    public Binding(string path, BindingMode mode = BindingMode.Default, IValueConverter? converter = null, object? converterParameter = null, string? stringFormat = null, object? source = null)
    { Path = path; Mode = mode; Converter = converter; ConverterParameter = converterParameter; StringFormat = stringFormat; Source = source; }
    public string Path { get; set; } = SelfPath;
    public IValueConverter? Converter { get; set; }
    public object? ConverterParameter { get; set; }
    public object? Source { get; set; }
}

public sealed class MultiBinding : BindingBase
{
    public IList<BindingBase> Bindings { get; set; } = new List<BindingBase>();
    public IMultiValueConverter? Converter { get; set; }
    public object? ConverterParameter { get; set; }
}

public enum RelativeBindingSourceMode { TemplatedParent, Self, FindAncestor, FindAncestorBindingContext }

public sealed class RelativeBindingSource
{
    public RelativeBindingSource(RelativeBindingSourceMode mode, Type? ancestorType = null, int ancestorLevel = 1)
    { Mode = mode; AncestorType = ancestorType; AncestorLevel = ancestorLevel; }
    public RelativeBindingSourceMode Mode { get; }
    public Type? AncestorType { get; }
    public int AncestorLevel { get; }
    public static RelativeBindingSource Self { get; } = new(RelativeBindingSourceMode.Self);
}

public class DataTemplate
{
    readonly Func<object>? _load;
    public DataTemplate(Func<object> loadTemplate) => _load = loadTemplate;
    public DataTemplate(Type type) { TemplateType = type; _load = () => Activator.CreateInstance(type)!; }
    internal Type? TemplateType { get; }
    public object CreateContent() => _load!();
}
