// Stand-in for Microsoft.Maui.Easing: the curves the app names; animations end at once.
namespace Microsoft.Maui;

public class Easing
{
    public static readonly Easing Linear = new();
    public static readonly Easing SinInOut = new();
    public static readonly Easing CubicOut = new();
}
