// Stand-in for Microsoft.Maui.Controls.Shapes: the shapes a Border is cut to, kept as values.
namespace Microsoft.Maui.Controls.Shapes;

public abstract class Shape : View { }

public class RoundRectangle : Shape
{
    public static readonly BindableProperty CornerRadiusProperty = BindableProperty.Create(nameof(CornerRadius), typeof(CornerRadius), typeof(RoundRectangle));
    public CornerRadius CornerRadius { get => (CornerRadius)GetValue(CornerRadiusProperty)!; set => SetValue(CornerRadiusProperty, value); }
}
