// Stand-in for the few Windows App SDK / WinRT members the desktop code calls: plain values; launches answer true.
namespace Windows.Foundation
{
    public interface IAsyncOperation<TResult>
    {
        TResult GetResults();
    }

    sealed class CompletedOperation<TResult>(TResult result) : IAsyncOperation<TResult>
    {
        public TResult GetResults() => result;
    }
}

namespace System
{
    using System.Runtime.CompilerServices;
    using global::Windows.Foundation;

    public static class WindowsRuntimeSystemExtensions
    {
        public static Task<TResult> AsTask<TResult>(this IAsyncOperation<TResult> source) => Task.FromResult(source.GetResults());
        public static TaskAwaiter<TResult> GetAwaiter<TResult>(this IAsyncOperation<TResult> source) => source.AsTask().GetAwaiter();
    }
}

namespace Windows.System
{
    using Windows.Foundation;

    public static class Launcher
    {
        /// <summary>
        /// Launches nothing and always answers true; the real Launcher opens the URI's default app
        /// and may answer false.
        /// </summary>
        public static IAsyncOperation<bool> LaunchUriAsync(Uri uri) => new CompletedOperation<bool>(true);
    }
}

namespace Windows.Devices.Radios
{
    using Windows.Foundation;

    public enum RadioAccessStatus { Unspecified, Allowed, DeniedByUser, DeniedBySystem }

    public sealed class Radio
    {
        /// <summary>
        /// Always Allowed, without the system check the real call makes.
        /// </summary>
        public static IAsyncOperation<RadioAccessStatus> RequestAccessAsync() => new CompletedOperation<RadioAccessStatus>(RadioAccessStatus.Allowed);
    }
}

namespace Windows.Graphics
{
    public struct SizeInt32
    {
        public SizeInt32(int width, int height) { Width = width; Height = height; }
        public int Width, Height;
    }
}

namespace Microsoft.UI
{
    public struct WindowId { public ulong Value; }

    public static class Win32Interop
    {
        public static WindowId GetWindowIdFromWindow(nint hwnd) => new() { Value = (ulong)hwnd };
    }
}

namespace Microsoft.UI.Windowing
{
    public enum AppWindowPresenterKind { Default, CompactOverlay, FullScreen, Overlapped }

    public sealed class AppWindow
    {
        public static AppWindow GetFromWindowId(WindowId windowId) => new();
        /// <summary>
        /// Has no effect here; the real AppWindow resizes the window.
        /// </summary>
        public void Resize(global::Windows.Graphics.SizeInt32 size) { }
        public void SetPresenter(AppWindowPresenterKind appWindowPresenterKind) { }
    }
}

namespace Microsoft.UI.Xaml
{
    public struct Thickness
    {
        public Thickness(double uniformLength) : this(uniformLength, uniformLength, uniformLength, uniformLength) { }
        public Thickness(double left, double top, double right, double bottom) { Left = left; Top = top; Right = right; Bottom = bottom; }
        public double Left, Top, Right, Bottom;
    }

    public class ResourceDictionary : Dictionary<object, object> { }
    public class Window { }
}

namespace Microsoft.UI.Xaml.Controls
{
    public class TextBox
    {
        public Microsoft.UI.Xaml.Thickness BorderThickness { get; set; }
        public Microsoft.UI.Xaml.Thickness Padding { get; set; }
        public Microsoft.UI.Xaml.ResourceDictionary Resources { get; } = new();
    }
}

namespace WinRT.Interop
{
    public static class WindowNative
    {
        /// <summary>
        /// An identity hash of the object, not a real window handle.
        /// </summary>
        public static nint GetWindowHandle(object target) => System.Runtime.CompilerServices.RuntimeHelpers.GetHashCode(target);
    }
}
