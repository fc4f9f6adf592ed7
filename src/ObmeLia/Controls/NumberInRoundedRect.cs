/*
 * Draws the integer Number as black centered text on a green rounded rectangle that is sized to
 * the text and centered on the canvas. Changing Number triggers a repaint.
 */
using Microsoft.Maui.Controls;
using SkiaSharp.Views.Maui.Controls;
using SkiaSharp.Views.Maui;
using SkiaSharp;

namespace ObmeLia.Controls;

public class NumberInRoundedRect : SKCanvasView
{
    /// <summary>
    /// The change callback invalidates the surface so that a new value is drawn on the next paint
    /// pass.
    /// </summary>
    public static readonly BindableProperty NumberProperty =
        BindableProperty.Create(nameof(Number), typeof(int), typeof(NumberInRoundedRect), 0, propertyChanged: (bindable, oldValue, newValue) =>
        {
            ((NumberInRoundedRect)bindable).InvalidateSurface();
        });

    public int Number
    {
        get => (int)GetValue(NumberProperty);
        set => SetValue(NumberProperty, value);
    }

    protected override void OnPaintSurface(SKPaintSurfaceEventArgs e)
    {
        base.OnPaintSurface(e);

        var canvas = e.Surface.Canvas;
        var info = e.Info;

        // Each paint clears the whole surface first, so no earlier number or rectangle stays
        // behind.
        canvas.Clear();

        using var textPaint = new SKPaint
        {
            Style = SKPaintStyle.Fill,
            Color = SKColors.Black,
            TextSize = 48,
            IsAntialias = true,
            TextAlign = SKTextAlign.Center
        };

        string numberText = Number.ToString();
        SKRect textBounds = default;

        // The measured bounds cover the drawn glyphs, and their width and height size the
        // rectangle.
        textPaint.MeasureText(numberText, ref textBounds);

        float horizontalPadding = 20;
        float verticalPadding = 20;

        // Calculate dimensions for the rounded rectangle
        float rectWidth = textBounds.Width + 2 * horizontalPadding;
        // Padding is added on both sides. For example, text 60 by 35 gives a rectangle 100 by 75.
        float rectHeight = textBounds.Height + 2 * verticalPadding;
        float cornerRadius = 20;

        // The rectangle is centered on the surface. On a 200 by 200 surface, the 100 by 75
        // rectangle spans 50 to 150 across and 62.5 to 137.5 down.
        var rect = new SKRect(
            (info.Width - rectWidth) / 2,
            (info.Height - rectHeight) / 2,
            (info.Width + rectWidth) / 2,
            (info.Height + rectHeight) / 2
        );

        // Draw rounded rectangle background
        using var rectPaint = new SKPaint
        {
            Style = SKPaintStyle.Fill,
            Color = SKColors.Green
        };

        canvas.DrawRoundRect(rect, cornerRadius, cornerRadius, rectPaint);

        // Draw the centered number
        float x = info.Width / 2;
        // DrawText takes y as the baseline, so adding half the text height moves the glyphs down
        // to sit near the vertical center.
        float y = (info.Height / 2) + (textBounds.Height / 2);  // Adjust Y position to align text properly
        canvas.DrawText(numberText, x, y, textPaint);
    }
}
