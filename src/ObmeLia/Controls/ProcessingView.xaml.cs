/*
 * Code-behind for a Grid-based view whose constructor builds its layout from the paired XAML.
 */
using Microsoft.Maui;
using Microsoft.Maui.Controls;
using SkiaSharp;
using SkiaSharp.Views.Maui.Controls;
using Microsoft.Maui.Platform;
using Microsoft.Maui.Controls.Hosting;
using Microsoft.Maui.Controls.PlatformConfiguration;
using Microsoft.Maui.Storage;
using Microsoft.Maui.Hosting;
using Microsoft.Maui.Dispatching;
using ObmeLia.ApplicationResources;

namespace ObmeLia.Controls;

public partial class ProcessingView : Grid
{
    public ProcessingView()
    {
        // Builds the child elements declared in the view's XAML.
        InitializeComponent();
    }
}
