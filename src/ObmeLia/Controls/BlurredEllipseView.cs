/*
 * Paints in surface pixels: first a dark fill over the whole canvas, then one translucent oval
 * whose blur grows with the width.
 */
using SkiaSharp;
using SkiaSharp.Views.Maui;
using SkiaSharp.Views.Maui.Controls;

namespace ObmeLia.Controls;

/// <summary>The pages' background: the dark surface with a blurred blue ellipse at the top.</summary>
public class BlurredEllipseView : SKCanvasView
{
    protected override void OnPaintSurface(SKPaintSurfaceEventArgs e)
    {
        base.OnPaintSurface(e);
        var canvas = e.Surface.Canvas;
        // These are pixel sizes, so the blur sigma of width / 6 is 180 on a 1080-pixel-wide
        // surface.
        float width = e.Info.Width, height = e.Info.Height;
        canvas.Clear(SKColor.Parse("#17192E"));
        using var paint = new SKPaint
        {
            Color = SKColor.Parse("#66029FF9"),
            IsAntialias = true,
            MaskFilter = SKMaskFilter.CreateBlur(SKBlurStyle.Normal, width / 6)
        };
        // The oval is centred on the top edge, so only its lower half shows; its radii are 60% of
        // the width and 20% of the height.
        canvas.DrawOval(width / 2, 0, width * 0.6f, height * 0.2f, paint);
    }
}
