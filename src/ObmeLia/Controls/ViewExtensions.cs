/*
 * Wraps MAUI's callback-based Animate in an awaitable Task that completes when the animation's
 * finished callback runs.
 */
using System.Threading.Tasks;
using Microsoft.Maui;
using Microsoft.Maui.Controls;

namespace ObmeLia.Controls
{
    public static class ViewExtensions
    {
        public static Task AnimateAsync(this VisualElement element, string name, Animation animation, uint rate = 16, uint length = 250, Easing easing = null)
        {
            var tcs = new TaskCompletionSource<bool>();
            // The callback's boolean becomes the task's result, and its final animation value is
            // discarded.
            element.Animate(name, animation, rate, length, easing, (d, b) => tcs.SetResult(b));
            return tcs.Task;
        }
    }
}
