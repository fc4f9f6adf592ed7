/*
 * Shows a busy indicator of six rounded bars arranged in a ring, whose transparency steps around
 * the ring while IsRunning is true. A System.Timers.Timer advances _currentIndex every 120 ms and
 * marshals a repaint onto the main thread. OnPaintSurface maps each bar's offset from
 * _currentIndex to one of six alpha levels. Turning IsRunning off resets the index and repaints
 * once, and detaching from a parent stops and replaces the timer. ColorExtensions converts a MAUI
 * Color into an SKColor for drawing.
 */
using Microsoft.Maui.Graphics;
using SkiaSharp;
using SkiaSharp.Views.Maui;
using SkiaSharp.Views.Maui.Controls;
using Timer = System.Timers.Timer;

namespace ObmeLia.Controls;

public partial class SpinnerView : ContentView
{
    public static readonly BindableProperty IsRunningProperty = BindableProperty.Create(
        nameof(IsRunning),
        typeof(bool),
        typeof(SpinnerView),
        false,
        BindingMode.TwoWay,
        propertyChanged: OnIsRunningChanged);

    public bool IsRunning
    {
        get => (bool)GetValue(IsRunningProperty);
        set => SetValue(IsRunningProperty, value);
    }

    public static readonly BindableProperty MainColorProperty = BindableProperty.Create(
        nameof(MainColor),
        typeof(Color),
        typeof(SpinnerView),
        Colors.White,
        BindingMode.TwoWay,
        propertyChanged: OnMainColorChanged);

    public Color MainColor
    {
        get => (Color)GetValue(MainColorProperty);
        set => SetValue(MainColorProperty, value);
    }

    private Timer _timer;
    private int _currentIndex = 0;
    /// <summary>
    /// Alpha levels indexed by each bar's distance behind _currentIndex, from faintest (25) to
    /// opaque (255).
    /// </summary>
    private readonly byte[] _alphas = new byte[]
    {
        25,
        51,
        102,
        153,
        204,
        255
    };

    public SpinnerView()
    {
        InitializeComponent();
        // AutoReset keeps it firing every 120 ms until Stop; nothing starts it here, only the
        // IsRunning callback does.
        _timer = new Timer(120) { AutoReset = true };
        _timer.Elapsed += OnTimerElapsed;
    }

    private static void OnIsRunningChanged(BindableObject bindable, object oldValue, object newValue)
    {
        if (bindable is not SpinnerView view) return;

        view._timer.Stop();
        // The handler is removed before it may be re-added below, so repeated true assignments
        // never subscribe it twice.
        view._timer.Elapsed -= view.OnTimerElapsed;

        if ((bool)newValue)
        {
            view._currentIndex = 0;
            view._timer.Elapsed += view.OnTimerElapsed;
            view._timer.Start();
        }
        else
        {
            view._currentIndex = 0;
            view.CanvasView?.InvalidateSurface();
        }
    }

    private static void OnMainColorChanged(BindableObject bindable, object oldValue, object newValue)
    {
        if (bindable is SpinnerView view)
        {
            view.CanvasView?.InvalidateSurface();
        }
    }

    private void OnTimerElapsed(object sender, System.Timers.ElapsedEventArgs e)
    {
        // Cycle through all 6 dots
        _currentIndex = (_currentIndex + 1) % 6;

        // Elapsed is raised on a thread-pool thread, and the canvas may only be invalidated from
        // the UI thread.
        MainThread.BeginInvokeOnMainThread(() =>
        {
            CanvasView?.InvalidateSurface();
        });
    }

    private void OnPaintSurface(object sender, SKPaintSurfaceEventArgs e)
    {
        var canvas = e.Surface.Canvas;
        canvas.Clear(SKColors.Transparent);

        float width = e.Info.Width;
        float height = e.Info.Height;

        if (width < 1 || height < 1) return;

        float baseLength = Math.Min(width, height);
        var center = new SKPoint(width / 2f, height / 2f);
        var indicatorRange = Math.Min(width, height) * 0.85f;

        // Calculate base radius
        var baseRadius = indicatorRange * 0.45f;

        // Calculate dot height
        var extraHeight = indicatorRange * 0.45f;

        var dotWidth = indicatorRange * 0.18f;
        var cornerRadius = dotWidth / 2;

        // Calculate required space for all dots
        var totalRequiredSpace = baseRadius + extraHeight;
        // baseRadius + extraHeight is 0.9 × 0.85 = 0.765 of the shorter side, which exceeds half
        // of it, so this branch runs on every paint. The factor is 0.5 / 0.765 × 0.95 ≈ 0.621, so
        // on a 100-pixel side the bars reach about 47.5 pixels from the centre.
        if (totalRequiredSpace > (baseLength / 2))
        {
            var scaleFactor = (baseLength / 2) / totalRequiredSpace * 0.95f;
            baseRadius *= scaleFactor;
            extraHeight *= scaleFactor;
            dotWidth *= scaleFactor;
            cornerRadius *= scaleFactor;
        }

        using var paint = new SKPaint
        {
            Style = SKPaintStyle.Fill,
            IsAntialias = true
        };

        // Convert .NET MAUI color to SKColor
        var baseColor = MainColor.ToSKColor();

        // Draw 6 dots
        for (int i = 0; i < 6; i++)
        {
            // Calculate alpha index with trailing effect
            var alphaIndex = (_currentIndex - i + 6) % 6;
            // For example, with _currentIndex 2, bar 2 gets 25, bar 4 gets 204 and bar 3 gets 255.
            paint.Color = baseColor.WithAlpha(_alphas[alphaIndex]);

            // Calculate angle for this dot (60 degrees apart)
            var angle = (Math.PI / 180) * (i * 60f - 90f); // Start from top (-90°)

            // Calculate position on the base radius
            var outerX = center.X + baseRadius * (float)Math.Cos(angle);
            var outerY = center.Y + baseRadius * (float)Math.Sin(angle);

            // Calculate rounded rectangle bounds (centered at 0,0, will be translated)
            var rect = SKRect.Create(-dotWidth / 2, -extraHeight, dotWidth, extraHeight);

            // Save canvas state and apply rotation/translation
            canvas.Save();
            canvas.Translate(outerX, outerY); // Move to dot position
            // The rect extends along local −y from the bar's anchor point. Rotating by the bar's
            // angle + 90° turns −y to point away from the centre, so each bar reaches outward from
            // baseRadius.
            canvas.RotateDegrees((float)(angle * 180 / Math.PI) + 90); // Rotate to radial direction

            // Draw rounded rectangle
            canvas.DrawRoundRect(new SKRoundRect(rect, cornerRadius, cornerRadius), paint);

            // Restore canvas state
            canvas.Restore();
        }
    }

    protected override void OnParentSet()
    {
        base.OnParentSet();
        if (Parent == null)
        {
            _timer.Stop();
            _timer.Elapsed -= OnTimerElapsed;
            _timer.Dispose();
            // The disposed timer is swapped for a fresh stopped one with no handler; a later
            // IsRunning = true subscribes and starts it.
            _timer = new Timer(120) { AutoReset = true };
        }
    }
}

public static class ColorExtensions
{
    public static SKColor ToSKColor(this Color color)
    {
        // Each channel from 0–1 is scaled and truncated, so 0.5 becomes 127.
        return new SKColor(
            (byte)(color.Red * 255),
            (byte)(color.Green * 255),
            (byte)(color.Blue * 255),
            (byte)(color.Alpha * 255)
        );
    }
}
