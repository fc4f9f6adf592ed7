// Stand-in for Microsoft.Maui.Easing: the curves are kept, animations end at once.
namespace Microsoft.Maui;

public class Easing
{
    readonly Func<double, double> _f;
    public Easing(Func<double, double> easingFunc) => _f = easingFunc;
    public double Ease(double v) => _f(v);
    public static readonly Easing Linear = new(x => x);
    public static readonly Easing SinIn = new(x => 1 - Math.Cos(x * Math.PI / 2));
    public static readonly Easing SinOut = new(x => Math.Sin(x * Math.PI / 2));
    public static readonly Easing SinInOut = new(x => -Math.Cos(Math.PI * x) / 2 + 0.5);
    public static readonly Easing CubicIn = new(x => x * x * x);
    public static readonly Easing CubicOut = new(x => Math.Pow(x - 1, 3) + 1);
    public static readonly Easing CubicInOut = new(x => x < 0.5 ? 4 * x * x * x : Math.Pow(2 * x - 2, 3) / 2 + 1);
    public static implicit operator Easing(Func<double, double> func) => new(func);
}
