/*
 * A XAML markup extension that appends a weight name to a font family name, mapping FontWeight
 * W100 through W900 onto the names Thin through Black. For example, FontFamily "Inter" with W600
 * yields "Inter-SemiBold".
 */
using Microsoft.Maui.Controls;
using Microsoft.Maui.Controls.Xaml;
using System;

namespace ObmeLia.MarkupExtensions;

/// <summary>
/// Формирует имя семейства шрифта вместе с весом в формате "&lt;Семейство&gt;-&lt;Вес&gt;".
/// </summary>
[ContentProperty(nameof(FontFamily))]
public class FontFamilyFromWeightExtension : IMarkupExtension<string>
{
    public string FontFamily
    { get; set; }
    public FontWeight FontWeight
    { get; set; }

    public string ProvideValue(IServiceProvider serviceProvider)
    {
        var weightName = string.Empty;
        // A weight that matches none of the cases leaves weightName empty, so the result ends in a
        // bare hyphen, such as "Inter-".
        switch (this.FontWeight)
        {
            case FontWeight.W100:
                weightName = "Thin";
                break;
            case FontWeight.W200:
                weightName = "ExtraLight";
                break;
            case FontWeight.W300:
                weightName = "Light";
                break;
            case FontWeight.W400:
                weightName = "Regular";
                break;
            case FontWeight.W500:
                weightName = "Medium";
                break;
            case FontWeight.W600:
                weightName = "SemiBold";
                break;
            case FontWeight.W700:
                weightName = "Bold";
                break;
            case FontWeight.W800:
                weightName = "ExtraBold";
                break;
            case FontWeight.W900:
                weightName = "Black";
                break;
        }

        // A null FontFamily concatenates as an empty string, which gives a result such as "-Bold".
        return this.FontFamily + "-" + weightName;
    }

    /// <summary>
    /// A non-generic entry point for callers that use the plain interface. It returns the same
    /// string as the typed overload.
    /// </summary>
    object IMarkupExtension.ProvideValue(IServiceProvider serviceProvider)
    {
        return ProvideValue(serviceProvider);
    }
}
