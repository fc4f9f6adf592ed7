// Stand-in for Microsoft.Maui.Controls.Internals.NameScope: the names registered for FindByName.
namespace Microsoft.Maui.Controls.Internals;

/// <summary>
/// Maps names to elements; a repeated name overwrites here, where MAUI's NameScope throws an
/// ArgumentException.
/// </summary>
public interface INameScope
{
    object? FindByName(string name);
    void RegisterName(string name, object scopedElement);
}

public class NameScope : INameScope
{
    public static readonly BindableProperty NameScopeProperty = BindableProperty.CreateAttached("NameScope", typeof(INameScope), typeof(NameScope), null);
    readonly Dictionary<string, object> _names = new();
    public object? FindByName(string name) => _names.GetValueOrDefault(name);
    public void RegisterName(string name, object scopedElement) => _names[name] = scopedElement;
    public static INameScope? GetNameScope(BindableObject bindable) => (INameScope?)bindable.GetValue(NameScopeProperty);
    public static void SetNameScope(BindableObject bindable, INameScope? value) => bindable.SetValue(NameScopeProperty, value);
}
