// Stand-in for the brushes of Microsoft.Maui.Controls: colours and gradient stops kept.
namespace Microsoft.Maui.Controls;

public abstract class Brush : BindableObject
{
    public static implicit operator Brush(Color color) => new SolidColorBrush(color);
}

public class SolidColorBrush : Brush
{
    public SolidColorBrush() { }
    public SolidColorBrush(Color color) => Color = color;
    public Color? Color { get; set; }
}

public sealed class GradientStop : BindableObject
{
    /// <summary>
    /// Plain properties, unlike MAUI's bindable ones, so they cannot take a binding here.
    /// </summary>
    public Color? Color { get; set; }
    public float Offset { get; set; }
}

[ContentProperty(nameof(GradientStops))]
public abstract class GradientBrush : Brush
{
    public IList<GradientStop> GradientStops { get; set; } = new List<GradientStop>();
}

public class LinearGradientBrush : GradientBrush
{
    public Point StartPoint { get; set; }
    public Point EndPoint { get; set; } = new(1, 1);
}
