// Stand-in for Microsoft.Maui.Controls.BindableProperty and BindingMode: property keys with default values and change callbacks.
namespace Microsoft.Maui.Controls;

public enum BindingMode { Default, TwoWay, OneWay, OneWayToSource, OneTime }

public sealed class BindableProperty
{
    public delegate void BindingPropertyChangedDelegate(BindableObject bindable, object oldValue, object newValue);
    public delegate void BindingPropertyChangingDelegate(BindableObject bindable, object oldValue, object newValue);
    public delegate object CreateDefaultValueDelegate(BindableObject bindable);

    BindableProperty(string name, Type returnType, Type declaringType, object? defaultValue, BindingMode mode,
        BindingPropertyChangedDelegate? changed, BindingPropertyChangingDelegate? changing, CreateDefaultValueDelegate? creator, bool attached)
    {
        PropertyName = name; ReturnType = returnType; DeclaringType = declaringType; DefaultBindingMode = mode == BindingMode.Default ? BindingMode.OneWay : mode;
        PropertyChanged = changed; PropertyChanging = changing; DefaultValueCreator = creator; IsAttached = attached;
        DefaultValue = defaultValue ?? (returnType.IsValueType && Nullable.GetUnderlyingType(returnType) == null ? Activator.CreateInstance(returnType) : null);
    }

    public string PropertyName { get; }
    public Type ReturnType { get; }
    public Type DeclaringType { get; }
    public object? DefaultValue { get; }
    public BindingMode DefaultBindingMode { get; }
    public bool IsAttached { get; }
    internal BindingPropertyChangedDelegate? PropertyChanged { get; }
    internal BindingPropertyChangingDelegate? PropertyChanging { get; }
    internal CreateDefaultValueDelegate? DefaultValueCreator { get; }

    /// <summary>
    /// validateValue and coerceValue are dropped and defaultValue is not checked against
    /// returnType, so nothing is rejected or coerced; MAUI throws ArgumentException for a
    /// mismatched default or a rejected value, and applies the coercion.
    /// </summary>
    public static BindableProperty Create(string propertyName, Type returnType, Type declaringType, object? defaultValue = null,
        BindingMode defaultBindingMode = BindingMode.OneWay, object? validateValue = null,
        BindingPropertyChangedDelegate? propertyChanged = null, BindingPropertyChangingDelegate? propertyChanging = null,
        object? coerceValue = null, CreateDefaultValueDelegate? defaultValueCreator = null)
        => new(propertyName, returnType, declaringType, defaultValue, defaultBindingMode, propertyChanged, propertyChanging, defaultValueCreator, false);

    public static BindableProperty CreateAttached(string propertyName, Type returnType, Type declaringType, object? defaultValue,
        BindingMode defaultBindingMode = BindingMode.OneWay, object? validateValue = null,
        BindingPropertyChangedDelegate? propertyChanged = null, BindingPropertyChangingDelegate? propertyChanging = null,
        object? coerceValue = null, CreateDefaultValueDelegate? defaultValueCreator = null)
        => new(propertyName, returnType, declaringType, defaultValue, defaultBindingMode, propertyChanged, propertyChanging, defaultValueCreator, true);

    public override string ToString() => $"{DeclaringType.Name}.{PropertyName}";
}
