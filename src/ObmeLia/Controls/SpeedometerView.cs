/*
 * Draws an animated dial gauge on a SkiaSharp canvas, with a 270° track, an arc filled up to the
 * current value, tick labels from 0 to 200, and the value and unit as text. Setting Speed clamps
 * the new value and starts an animation that steps the private _speed field and invalidates the
 * surface on each tick. OnPaintSurface then redraws everything from _speed, so the drawn number
 * and arc follow the animation rather than the bound property. Unit and IsEnabled only trigger a
 * repaint. When _speed is exactly zero, the track, ticks and labels are drawn at half alpha.
 */
using Microsoft.Maui.Controls;
using SkiaSharp;
using SkiaSharp.Views.Maui;
using SkiaSharp.Views.Maui.Controls;
using System;

namespace ObmeLia.Controls
{
    public class SpeedometerView : SKCanvasView
    {
        /// <summary>
        /// Value currently drawn; it lags behind Speed while an animation runs and is the only
        /// value OnPaintSurface reads for the arc and number.
        /// </summary>
        private float _speed;
        private float _targetSpeed;
        /// <summary>
        /// Full-scale value. It maps to the 270° sweep, clamps Speed, and sets the 80% colour
        /// threshold.
        /// </summary>
        private readonly float _maxSpeed = 200f;

        public SpeedometerView()
        {
            // Painting is event-driven: every InvalidateSurface call from the animation or the
            // property callbacks ends up here.
            PaintSurface += OnPaintSurface;
        }

        public static readonly BindableProperty SpeedProperty =
            BindableProperty.Create(
                nameof(Speed),
                typeof(float),
                typeof(SpeedometerView),
                0f,
                BindingMode.TwoWay,
                propertyChanged: (bindable, oldValue, newValue) =>
                {
                    var speedometer = (SpeedometerView)bindable;
                    // The clamp applies only to what is animated and drawn; the Speed property
                    // keeps the raw value, so Speed = 250 still displays 200.
                    var value = Math.Clamp((float)newValue, 0f, speedometer._maxSpeed);
                    speedometer.AnimateSpeedChange(value);
                });

        public static readonly BindableProperty UnitProperty =
            BindableProperty.Create(
                nameof(Unit),
                typeof(string),
                typeof(SpeedometerView),
                "km/h",
                BindingMode.TwoWay,
                propertyChanged: (bindable, oldValue, newValue) => ((SpeedometerView)bindable).InvalidateSurface());

        public static readonly BindableProperty IsEnabledProperty =
            BindableProperty.Create(
                nameof(IsEnabled),
                typeof(bool),
                typeof(SpeedometerView),
                true,
                BindingMode.TwoWay,
                propertyChanged: (bindable, oldValue, newValue) => ((SpeedometerView)bindable).InvalidateSurface());

        public float Speed
        {
            get => (float)GetValue(SpeedProperty);
            set => SetValue(SpeedProperty, value);
        }

        public string Unit
        {
            get => (string)GetValue(UnitProperty);
            set => SetValue(UnitProperty, value);
        }

        public bool IsEnabled
        {
            get => (bool)GetValue(IsEnabledProperty);
            set => SetValue(IsEnabledProperty, value);
        }

        private void AnimateSpeedChange(float targetSpeed)
        {
            _targetSpeed = targetSpeed;
            // The animation starts from the current _speed, not the previous target, so a change
            // that arrives mid-animation continues from the drawn position without jumping.
            var animation = new Animation(
                v => {
                    _speed = (float)v;
                    InvalidateSurface();
                },
                _speed, _targetSpeed, Easing.Linear);
            // Runs for 500 ms with a 16 ms tick, so about 31 callbacks, each repainting the whole
            // dial.
            this.Animate("SpeedAnimation", animation, length: 500, rate: 16, easing: Easing.Linear);
        }

        private void OnPaintSurface(object sender, SKPaintSurfaceEventArgs e)
        {
            var canvas = e.Surface.Canvas;
            canvas.Clear(SKColors.Transparent);

            var width = e.Info.Width;
            var height = e.Info.Height;
            var centerX = width / 2f;
            var centerY = height / 2f;
            // Uses 80% of half the shorter side to leave room for the wide strokes and the outer
            // band at radius + 25. For example, a 400×300 surface gives radius 120 and textRadius
            // 90.
            var radius = Math.Min(width, height) / 2f * 0.8f;
            var textRadius = radius * 0.75f;

            // 0.5 becomes alpha 127 through the byte casts below; any non-zero speed draws at full
            // alpha.
            var opacityFactor = _speed == 0 ? 0.5f : 1f;

            // Draw main arc
            using (var paint = new SKPaint
            {
                IsAntialias = true,
                Style = SKPaintStyle.Stroke,
                StrokeWidth = 30,
                Color = SKColor.Parse("#2E3051").WithAlpha((byte)(255 * opacityFactor))
            })
            {
                using var path = new SKPath();
                // Skia measures angles clockwise from 3 o'clock because y points down. Starting at
                // 135° (lower left) and sweeping 270° leaves the bottom quarter open.
                path.AddArc(
                    new SKRect(centerX - radius, centerY - radius,
                              centerX + radius, centerY + radius),
                    135, 270);
                canvas.DrawPath(path, paint);
            }

            // Draw inner track arc
            using (var paint = new SKPaint
            {
                IsAntialias = true,
                Style = SKPaintStyle.Stroke,
                StrokeWidth = 20,
                Color = SKColor.Parse("#3E4C6A").WithAlpha((byte)(255 * opacityFactor))
            })
            {
                using var path = new SKPath();
                path.AddArc(
                    new SKRect(centerX - radius, centerY - radius,
                              centerX + radius, centerY + radius),
                    135, 270);
                canvas.DrawPath(path, paint);
            }

            // Draw second arc for info
            using (var pathPaint = new SKPaint
            {
                IsAntialias = true,
                Style = SKPaintStyle.Stroke,
                StrokeWidth = 5,
                Color = SKColor.Parse("#F5AE33").WithAlpha((byte)(255 * opacityFactor))
            })
            {
                // One label step is 27° (270° / 10 steps). Starting after 8 steps (351°) and
                // sweeping 2 steps (54°) places this outer band over the 160–200 labels, the same
                // range where the fill switches to the warm gradient.
                float segmentAngle = 27f;
                float startAngle = 135f + 8f * segmentAngle;
                float sweepAngle = 2f * segmentAngle;

                var newRadius = radius + 25;

                using var pathSecondArc = new SKPath();
                pathSecondArc.AddArc(
                    new SKRect(centerX - newRadius, centerY - newRadius,
                      centerX + newRadius, centerY + newRadius),
                    startAngle,
                    sweepAngle);

                canvas.DrawPath(pathSecondArc, pathPaint);
            }

            // Calculate speed angle
            var speedAngle = (_speed / _maxSpeed) * 270f;

            // Draw speed gradient arc
            if (speedAngle > 0)
            {
                // The factor converts degrees to radians for Math.Cos/Math.Sin. The gradient runs
                // along the straight chord between the arc's start and current end, not around the
                // curve.
                var gradientStartAngle = 135 * 0.01745329251f;
                var gradientEndAngle = (135 + speedAngle) * 0.01745329251f;

                var startPoint = new SKPoint(
                    centerX + radius * (float)Math.Cos(gradientStartAngle),
                    centerY + radius * (float)Math.Sin(gradientStartAngle));

                var endPoint = new SKPoint(
                    centerX + radius * (float)Math.Cos(gradientEndAngle),
                    centerY + radius * (float)Math.Sin(gradientEndAngle));

                SKColor[] colors;
                const float hardBoundaryThreshold = 0.8f;
                // 0.8 × 200 = 160, so values from 160 upward get the orange-to-red pair and
                // anything lower gets the blue pair.
                float hardBoundarySpeed = hardBoundaryThreshold * _maxSpeed;

                if (_speed < hardBoundarySpeed)
                {
                    colors = new[]
                    {
                        SKColor.Parse("#3C35B3"),
                        SKColor.Parse("#3AB7FF"),
                    };
                }
                else
                {
                    colors = new[]
                    {
                        SKColor.Parse("#FF823A"),
                        SKColor.Parse("#B33538"),
                    };
                }

                using (var shader = SKShader.CreateLinearGradient(
                    startPoint, endPoint, colors, null, SKShaderTileMode.Clamp))
                using (var paint = new SKPaint
                {
                    IsAntialias = true,
                    Style = SKPaintStyle.Stroke,
                    StrokeWidth = 20,
                    Shader = shader
                })
                {
                    paint.Color = paint.Color.WithAlpha((byte)(255 * opacityFactor));
                    using var path = new SKPath();
                    path.AddArc(
                        new SKRect(centerX - radius, centerY - radius,
                                  centerX + radius, centerY + radius),
                        135, speedAngle);
                    canvas.DrawPath(path, paint);
                }
            }

            // Draw ticks and labels
            using (var tickPaint = new SKPaint
            {
                IsAntialias = true,
                Color = SKColor.Parse("#8C9BB9").WithAlpha((byte)(255 * opacityFactor)),
                TextSize = 13.333333f,
                TextAlign = SKTextAlign.Center
            })
            {
                // The labels are fixed and independent of _maxSpeed. They only line up with the
                // filled arc while _maxSpeed stays 200 (20 units × 1.35° = 27° per label).
                var speedValues = new[] { 0, 20, 40, 60, 80, 100, 120, 140, 160, 180, 200 };
                float arcStartAngle = 135f;
                float angleStep = 27f; // Fixed 20 units between labels

                for (int j = 0; j < speedValues.Length; j++)
                {
                    // Label j sits at 135° + 27°·j, so j = 10 lands at 405°, which is the same
                    // direction as the 45° end of the track.
                    float angle = (arcStartAngle + (j * angleStep)) * 0.01745329251f;

                    // Calculate positions
                    var x = centerX + textRadius * (float)Math.Cos(angle);
                    var y = centerY + textRadius * (float)Math.Sin(angle);

                    // Draw ticks
                    var tickStart = new SKPoint(
                        centerX + radius * (float)Math.Cos(angle),
                        centerY + radius * (float)Math.Sin(angle));
                    // Each tick is a 5-pixel inward radial line starting on the track's centre
                    // line.
                    var tickEnd = new SKPoint(
                        centerX + (radius - 5) * (float)Math.Cos(angle),
                        centerY + (radius - 5) * (float)Math.Sin(angle));

                    using var tickLinePaint = new SKPaint
                    {
                        Color = SKColors.White.WithAlpha((byte)(255 * opacityFactor)),
                        StrokeWidth = 2
                    };
                    canvas.DrawLine(tickStart, tickEnd, tickLinePaint);

                    // Draw speed value
                    canvas.DrawText(
                        speedValues[j].ToString(),
                        x, y,
                        tickPaint);
                }
            }

            // Draw speed text
            using (var textPaint = new SKPaint
            {
                IsAntialias = true,
                TextSize = 100,
                TextAlign = SKTextAlign.Center
            })
            {
                textPaint.Typeface = SKTypeface.FromFamilyName(
                    "Arial",
                    SKFontStyleWeight.Bold,
                    SKFontStyleWidth.Normal,
                    SKFontStyleSlant.Upright);

                textPaint.Color = IsEnabled ? SKColors.White : SKColor.Parse("#8C9BB9");
                // The cast truncates toward zero, so 99.7 is shown as 99 during an animation.
                canvas.DrawText(
                    ((int)_speed).ToString(),
                    centerX,
                    centerY + 10,
                    textPaint);

                textPaint.Typeface = SKTypeface.Default;
                textPaint.TextSize = 60;
                textPaint.Color = SKColor.Parse("#8C9BB9");
                canvas.DrawText(
                    Unit,
                    centerX,
                    centerY + 70,
                    textPaint);
            }
        }
    }
}
