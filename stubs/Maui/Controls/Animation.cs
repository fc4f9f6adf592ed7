// Stand-in for the animations of Microsoft.Maui.Controls: every animation ends at once at its final value.
namespace Microsoft.Maui.Controls;

public interface IAnimatable { }

public class Animation
{
    readonly Action<double>? _step;
    readonly double _start, _end;
    readonly Action? _finished;
    readonly List<Animation> _children = new();

    public Animation() { }
    public Animation(Action<double> callback, double start = 0, double end = 1, Easing? easing = null, Action? finished = null)
    { _step = callback; _start = start; _end = end; _finished = finished; }

    public void Add(double beginAt, double finishAt, Animation animation) => _children.Add(animation);

    /// <summary>
    /// Commit never calls repeat, so the animation runs once, while MAUI runs it again each time
    /// repeat returns true.
    /// </summary>
    public void Commit(IAnimatable owner, string name, uint rate = 16, uint length = 250, Easing? easing = null,
        Action<double, bool>? finished = null, Func<bool>? repeat = null)
    {
        RunToEnd();
        finished?.Invoke(1, false);
    }

    void RunToEnd()
    {
        _step?.Invoke(_end);
        foreach (var c in _children) c.RunToEnd();
        _finished?.Invoke();
    }
}

public static class AnimationExtensions
{
    public static void Animate(this IAnimatable self, string name, Animation animation, uint rate = 16, uint length = 250,
        Easing? easing = null, Action<double, bool>? finished = null, Func<bool>? repeat = null)
        => animation.Commit(self, name, rate, length, easing, finished, repeat);
}

public static class ViewExtensions
{
    /// <summary>
    /// Each returns true at once, which MAUI gives only for a cancelled animation; a completed one
    /// gives false there.
    /// </summary>
    public static Task<bool> TranslateTo(this VisualElement view, double x, double y, uint length = 250, Easing? easing = null)
    { view.TranslationX = x; view.TranslationY = y; return Task.FromResult(true); }
    public static Task<bool> ScaleTo(this VisualElement view, double scale, uint length = 250, Easing? easing = null)
    { view.Scale = scale; return Task.FromResult(true); }
    public static Task<bool> FadeTo(this VisualElement view, double opacity, uint length = 250, Easing? easing = null)
    { view.Opacity = opacity; return Task.FromResult(true); }
    public static Task<bool> RotateTo(this VisualElement view, double rotation, uint length = 250, Easing? easing = null)
    { view.Rotation = rotation; return Task.FromResult(true); }
}
