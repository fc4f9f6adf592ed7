// Stand-in for SkiaSharp.Views.Maui: an SKCanvasView paints into an offscreen SkiaSharp surface of its requested size when invalidated.
namespace SkiaSharp.Views.Maui
{
    public class SKPaintSurfaceEventArgs : EventArgs
    {
        public SKPaintSurfaceEventArgs(SKSurface surface, SKImageInfo info) { Surface = surface; Info = info; }
        public SKSurface Surface { get; }
        public SKImageInfo Info { get; }
    }
}

namespace SkiaSharp.Views.Maui.Controls
{
    using Microsoft.Maui.Controls;

    public class SKCanvasView : View
    {
        public event EventHandler<SKPaintSurfaceEventArgs>? PaintSurface;

        /// <summary>
        /// Paints at once into an offscreen surface that is disposed after the handlers return;
        /// SkiaSharp's view instead schedules a redraw of its on-screen canvas.
        /// </summary>
        public void InvalidateSurface()
        {
            var w = (int)Math.Ceiling(WidthRequest > 0 ? WidthRequest : Width);
            var h = (int)Math.Ceiling(HeightRequest > 0 ? HeightRequest : Height);
            if (w <= 0 || h <= 0) return;
            var info = new SKImageInfo(w, h);
            using var surface = SKSurface.Create(info);
            OnPaintSurface(new SKPaintSurfaceEventArgs(surface, info));
        }

        protected virtual void OnPaintSurface(SKPaintSurfaceEventArgs e) => PaintSurface?.Invoke(this, e);
    }
}

namespace SkiaSharp.Views.Maui.Controls.Hosting
{
    using Microsoft.Maui.Hosting;

    public static class AppHostBuilderExtensions
    {
        public static MauiAppBuilder UseSkiaSharp(this MauiAppBuilder builder) => builder;
    }
}
