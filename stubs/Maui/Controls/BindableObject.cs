// Stand-in for Microsoft.Maui.Controls.BindableObject: a real value store; bindings are stored, not evaluated.
namespace Microsoft.Maui.Controls;

using System.ComponentModel;
using System.Runtime.CompilerServices;

public abstract class BindableObject : INotifyPropertyChanged
{
    readonly Dictionary<BindableProperty, object?> _values = new();
    readonly Dictionary<BindableProperty, BindingBase> _bindings = new();

    public static readonly BindableProperty BindingContextProperty = BindableProperty.Create(nameof(BindingContext), typeof(object), typeof(BindableObject),
        propertyChanged: (b, o, n) => b.OnBindingContextChanged());

    public event PropertyChangedEventHandler? PropertyChanged;
    public event PropertyChangingEventHandler? PropertyChanging;
    public event EventHandler? BindingContextChanged;

    public object? BindingContext
    {
        // A context the parent gets later reaches this object through this lookup, but its
        // BindingContextChanged does not fire, unlike MAUI.
        get => _values.TryGetValue(BindingContextProperty, out var v) ? v : (this as Element)?.Parent?.BindingContext;
        set => SetValue(BindingContextProperty, value);
    }

    public object? GetValue(BindableProperty property)
    {
        if (_values.TryGetValue(property, out var v)) return v;
        if (property.DefaultValueCreator == null) return property.DefaultValue;
        return _values[property] = property.DefaultValueCreator(this);
    }

    public void SetValue(BindableProperty property, object? value)
    {
        var old = GetValue(property);
        var had = _values.ContainsKey(property);
        // With nothing stored yet, a value equal to the default still raises PropertyChanging but
        // not PropertyChanged; MAUI raises neither.
        if (had && Equals(old, value)) return;
        property.PropertyChanging?.Invoke(this, old!, value!);
        OnPropertyChanging(property.PropertyName);
        _values[property] = value;
        if (Equals(old, value)) return;
        property.PropertyChanged?.Invoke(this, old!, value!);
        OnPropertyChanged(property.PropertyName);
    }

    public void SetBinding(BindableProperty targetProperty, BindingBase binding) => _bindings[targetProperty] = binding;

    protected virtual void OnBindingContextChanged() => BindingContextChanged?.Invoke(this, EventArgs.Empty);
    protected virtual void OnPropertyChanged([CallerMemberName] string? propertyName = null) => PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
    protected virtual void OnPropertyChanging([CallerMemberName] string? propertyName = null) => PropertyChanging?.Invoke(this, new PropertyChangingEventArgs(propertyName));
}

public static class BindableObjectExtensions
{
    public static void SetBinding(this BindableObject self, BindableProperty targetProperty, string path, BindingMode mode = BindingMode.Default,
        IValueConverter? converter = null, string? stringFormat = null)
        => self.SetBinding(targetProperty, new Binding(path, mode, converter, stringFormat: stringFormat));
}
