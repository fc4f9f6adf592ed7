/*
 * Draws a horizontal progress bar on a SkiaSharp canvas: a rounded outline across the whole view
 * and a rounded, gradient-filled bar whose width is Progress divided by Size times the canvas
 * width. Setting Progress invalidates the surface, so SkiaSharp calls OnPaintSurface and both
 * shapes are redrawn from scratch.
 */
using Microsoft.Maui.Controls;
using SkiaSharp;
using SkiaSharp.Views.Maui;
using SkiaSharp.Views.Maui.Controls;
using Microsoft.Maui.Graphics;

namespace ObmeLia.Controls;

public class ProgressBar : SKCanvasView
{
    public static readonly BindableProperty SizeProperty =
        BindableProperty.Create(nameof(Size), typeof(int), typeof(ProgressBar), 100);

    public int Size
    {
        get => (int)GetValue(SizeProperty);
        set => SetValue(SizeProperty, value);
    }

    /// <summary>
    /// Only Progress has a change callback that requests a repaint, so a new Size shows only when
    /// something else triggers a repaint.
    /// </summary>
    public static readonly BindableProperty ProgressProperty =
        BindableProperty.Create(nameof(Progress), typeof(float), typeof(ProgressBar), 0.0f, propertyChanged: OnProgressPropertyChanged);

    public float Progress
    {
        get => (float)GetValue(ProgressProperty);
        set => SetValue(ProgressProperty, value);
    }

    private static void OnProgressPropertyChanged(BindableObject bindable, object oldValue, object newValue)
    {
        // Trigger a redraw
        if (bindable is ProgressBar progressBar)
        {
            progressBar.InvalidateSurface();
        }
    }

    protected override void OnPaintSurface(SKPaintSurfaceEventArgs e)
    {
        base.OnPaintSurface(e);

        var canvas = e.Surface.Canvas;
        // Clearing removes the previous frame, so a smaller Progress leaves no old fill behind.
        canvas.Clear();

        // Width and height are the surface size in pixels, and the corner radius uses the same
        // units.
        int width = e.Info.Width;
        int height = e.Info.Height;
        int cornerRadius = 20;

        // Background Style
        using var backgroundPaint = new SKPaint
        {
            Style = SKPaintStyle.Stroke,  // Ensures it's not filled entirely
            Color = SKColor.Parse("#8CA9B9"),
            IsAntialias = true,
            StrokeWidth = 2 // Adjust thickness if needed
        };

        using var roundRectBackground = new SKRoundRect(new SKRect(0, 0, width, height), cornerRadius, cornerRadius);
        canvas.DrawRoundRect(roundRectBackground, backgroundPaint);

        // Progress Style
        float progressWidth = (float)(width * (Progress / Size));

        using var gradient = SKShader.CreateLinearGradient(
            new SKPoint(0, 0),
            new SKPoint(progressWidth, 0),  // Gradient should stretch along the progress width
            new[]
            {
        SKColor.Parse("#0280CA"),  // Left
        SKColor.Parse("#03A3FF")   // Right
            },
            new float[] { 0.0f, 1.0f },  // Ensures smooth transition
            SKShaderTileMode.Clamp
        );

        using var progressPaint = new SKPaint
        {
            Style = SKPaintStyle.Fill,
            Shader = gradient,
            IsAntialias = true
        };

        // The fill is drawn after the outline, so it covers the outline's inner half where they
        // overlap.
        using var roundRectProgress = new SKRoundRect(new SKRect(0, 0, progressWidth, height), cornerRadius, cornerRadius);
        canvas.DrawRoundRect(roundRectProgress, progressPaint);

    }
}
