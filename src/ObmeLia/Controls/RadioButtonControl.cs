/*
 * Draws a two-row radio selector on a SkiaSharp canvas. The bindable SelectedIndex picks which
 * circle is painted blue, and each change to it invalidates the surface so OnPaintSurface redraws
 * both rows.
 */
using SkiaSharp.Views.Maui;
using SkiaSharp.Views.Maui.Controls;
using Microsoft.Maui.Controls;
using SkiaSharp;

namespace ObmeLia.Controls;

public class RadioButtonControl : SKCanvasView
{
    /// <summary>
    /// The default of -1 matches neither row, so both circles start grey; any value other than 0 or
    /// 1 has the same effect.
    /// </summary>
    public static readonly BindableProperty SelectedIndexProperty =
        BindableProperty.Create(
            nameof(SelectedIndex),
            typeof(int),
            typeof(RadioButtonControl),
            -1,
            BindingMode.OneWay,
            propertyChanged: OnSelectionChanged);

    public int SelectedIndex
    {
        get => (int)GetValue(SelectedIndexProperty);
        set => SetValue(SelectedIndexProperty, value);
    }

    private static void OnSelectionChanged(BindableObject bindable, object oldValue, object newValue)
    {
        var control = bindable as RadioButtonControl;
        control?.InvalidateSurface();
    }

    protected override void OnPaintSurface(SKPaintSurfaceEventArgs e)
    {
        base.OnPaintSurface(e);

        var canvas = e.Surface.Canvas;

        // Clearing to transparent first keeps the previous selection's blue circle from staying on
        // the surface.
        canvas.Clear(SKColors.Transparent);

        using (var paint = new SKPaint())
        {
            float startY = 10;
            float itemHeight = 40;
            float radioSize = 20;

            string[] options = { "Individual", "Company" };

            // Rows are 40 units tall and start at y 10, so the circle centres fall at y 30 and 70,
            // and the text baselines sit 6 lower, at 36 and 76.
            for (int i = 0; i < 2; i++)
            {
                // Set up paint for the radio button
                paint.Color = i == SelectedIndex ? new SKColor(0, 161, 241) : new SKColor(128, 128, 128);
                paint.Style = SKPaintStyle.Fill;

                // Draw the filled circle of the radio button
                canvas.DrawCircle(20, startY + itemHeight / 2, radioSize / 2, paint);

                // Draw the option text (Individual or Company)
                paint.Color = SKColors.White;
                paint.TextSize = 16;
                paint.IsAntialias = true;
                canvas.DrawText(options[i], 50, startY + itemHeight / 2 + 6, paint);

                // Space between options
                startY += itemHeight;
            }
        }
    }
}
