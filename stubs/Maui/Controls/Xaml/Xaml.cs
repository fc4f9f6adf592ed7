// Stand-in for Microsoft.Maui.Controls.Xaml: the markup-extension interfaces and the attributes the code-behind carries.
namespace Microsoft.Maui.Controls.Xaml;

public interface IMarkupExtension
{
    object? ProvideValue(IServiceProvider serviceProvider);
}

public interface IMarkupExtension<out T> : IMarkupExtension
{
    new T ProvideValue(IServiceProvider serviceProvider);
}

[Flags] public enum XamlCompilationOptions { Skip = 1, Compile = 2 }

/// <summary>
/// Only carried here; no XAML is compiled, unlike MAUI, whose build reads it.
/// </summary>
[AttributeUsage(AttributeTargets.Assembly | AttributeTargets.Module | AttributeTargets.Class, Inherited = false)]
public sealed class XamlCompilationAttribute : Attribute
{
    public XamlCompilationAttribute(XamlCompilationOptions xamlCompilationOptions) => XamlCompilationOptions = xamlCompilationOptions;
    public XamlCompilationOptions XamlCompilationOptions { get; set; }
}
