/*
 * Renders an SVG supplied as a Base64 string onto a SkiaSharp canvas, optionally recoloured with a
 * single tint. Setting Base64Source decodes and parses the SVG into a cached SKPicture and
 * repaints. Setting ImageColor converts the colour to an SKColor and repaints. OnPaintSurface
 * stretches the cached picture to fill the surface and applies the tint through a colour filter.
 */
using Microsoft.Maui.Controls;
using SkiaSharp;
using SkiaSharp.Views.Maui;
using SkiaSharp.Views.Maui.Controls;
using Svg.Skia;
using System.IO;
using Color = Microsoft.Maui.Graphics.Color;


namespace ObmeLia.Controls
{
    public class SvgImageView : SKCanvasView
    {
        public static readonly BindableProperty Base64SourceProperty =
            BindableProperty.Create(
                nameof(Base64Source),
                typeof(string),
                typeof(SvgImageView),
                defaultBindingMode: BindingMode.TwoWay,
                propertyChanged: OnBase64SourceChanged);

        public static readonly BindableProperty ImageColorProperty =
            BindableProperty.Create(
                nameof(ImageColor),
                typeof(Color),
                typeof(SvgImageView),
                defaultBindingMode: BindingMode.TwoWay,
                propertyChanged: OnImageColorChanged);

        /// <summary>
        /// The last successfully parsed picture is reused on every paint until a new valid source
        /// replaces it.
        /// </summary>
        private SKPicture? _svgPicture;
        private SKColor? _skImageColor;

        public string? Base64Source
        {
            get => (string?)GetValue(Base64SourceProperty);
            set => SetValue(Base64SourceProperty, value);
        }

        public Color? ImageColor
        {
            get => (Color?)GetValue(ImageColorProperty);
            set => SetValue(ImageColorProperty, value);
        }

        private static void OnBase64SourceChanged(BindableObject bindable, object oldValue, object newValue)
        {
            if (bindable is SvgImageView svgImageView && newValue is string base64)
            {
                // A null value skips loading, so the previous picture stays on screen.
                svgImageView.LoadSvg(base64);
            }
        }

        private static void OnImageColorChanged(BindableObject bindable, object oldValue, object newValue)
        {
            if (bindable is SvgImageView svgImageView)
            {
                if (newValue is Color color)
                {
                    svgImageView._skImageColor = new SKColor(
                        (byte)(color.Red * 255),
                        (byte)(color.Green * 255),
                        (byte)(color.Blue * 255),
                        (byte)(color.Alpha * 255));
                }
                else
                {
                    svgImageView._skImageColor = null;
                }
                svgImageView.InvalidateSurface();
            }
        }

        private void LoadSvg(string base64)
        {
            try
            {
                // Blank input and any decode or parse exception both return without touching
                // _svgPicture, so the last good image remains.
                if (string.IsNullOrWhiteSpace(base64)) return;

                var svgBytes = Convert.FromBase64String(base64);
                using var stream = new MemoryStream(svgBytes);
                var svg = new SKSvg();
                svg.Load(stream);
                _svgPicture = svg.Picture;
                InvalidateSurface();
            }
            catch (Exception ex)
            {
                Console.WriteLine("Error loading SVG: " + ex.Message);
            }
        }

        protected override void OnPaintSurface(SKPaintSurfaceEventArgs e)
        {
            if (_svgPicture == null)
                return;

            var canvas = e.Surface.Canvas;
            canvas.Clear(SKColors.Transparent);

            // Scale SVG to fit the canvas
            var scaleX = e.Info.Width / _svgPicture.CullRect.Width;
            var scaleY = e.Info.Height / _svgPicture.CullRect.Height;
            var matrix = SKMatrix.CreateScale(scaleX, scaleY);

            using var paint = new SKPaint();

            if (_skImageColor.HasValue)
            {
                // SrcIn keeps the picture's alpha coverage but replaces its colours with the tint,
                // turning a multicolour icon into a one-colour silhouette.
                paint.ColorFilter = SKColorFilter.CreateBlendMode(
                    _skImageColor.Value,
                    SKBlendMode.SrcIn);
            }

            canvas.DrawPicture(_svgPicture, ref matrix, _skImageColor.HasValue ? paint : null);
        }
    }
}
