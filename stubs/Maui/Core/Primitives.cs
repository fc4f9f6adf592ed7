// Stand-in for the value types and enums of Microsoft.Maui (Core) that the app uses.
namespace Microsoft.Maui;

public struct Thickness : IEquatable<Thickness>
{
    public double Left, Top, Right, Bottom;
    public Thickness(double uniform) : this(uniform, uniform, uniform, uniform) { }
    public Thickness(double horizontal, double vertical) : this(horizontal, vertical, horizontal, vertical) { }
    public Thickness(double left, double top, double right, double bottom) { Left = left; Top = top; Right = right; Bottom = bottom; }
    public static Thickness Zero => default;
    public static implicit operator Thickness(double uniform) => new(uniform);
    public bool Equals(Thickness o) => Left == o.Left && Top == o.Top && Right == o.Right && Bottom == o.Bottom;
    public override bool Equals(object? obj) => obj is Thickness t && Equals(t);
    public override int GetHashCode() => HashCode.Combine(Left, Top, Right, Bottom);
    public static bool operator ==(Thickness a, Thickness b) => a.Equals(b);
    public static bool operator !=(Thickness a, Thickness b) => !a.Equals(b);
}

public struct CornerRadius
{
    public double TopLeft, TopRight, BottomLeft, BottomRight;
    public CornerRadius(double uniform) : this(uniform, uniform, uniform, uniform) { }
    public CornerRadius(double topLeft, double topRight, double bottomLeft, double bottomRight)
    { TopLeft = topLeft; TopRight = topRight; BottomLeft = bottomLeft; BottomRight = bottomRight; }
    public static implicit operator CornerRadius(double uniform) => new(uniform);
}

public enum GridUnitType { Absolute, Star, Auto }

public readonly struct GridLength
{
    public GridLength(double value) : this(value, GridUnitType.Absolute) { }
    /// <summary>
    /// A negative or NaN value is kept here, while MAUI's GridLength constructor throws
    /// ArgumentException for it.
    /// </summary>
    public GridLength(double value, GridUnitType type) { Value = value; GridUnitType = type; }
    public double Value { get; }
    public GridUnitType GridUnitType { get; }
    public static readonly GridLength Auto = new(1, GridUnitType.Auto);
    public static readonly GridLength Star = new(1, GridUnitType.Star);
    public static implicit operator GridLength(double absoluteValue) => new(absoluteValue);
}

public enum Aspect { AspectFit, AspectFill, Fill, Center }
public enum LineBreakMode { NoWrap, WordWrap, CharacterWrap, HeadTruncation, TailTruncation, MiddleTruncation }
public enum TextAlignment { Start, Center, End, Justify }
[Flags] public enum TextDecorations { None = 0, Underline = 1, Strikethrough = 2 }
public enum ScrollBarVisibility { Default, Always, Never }
public enum ScrollOrientation { Vertical, Horizontal, Both, Neither }
public enum HandlerDisconnectPolicy { Automatic, Manual }

public interface IElement { }
public interface IView : IElement { }
public interface ITextInput : IView { }
public interface IEntry : ITextInput { }
public interface IEditor : ITextInput { }
