using Microsoft.Maui.Handlers;

namespace ObmeLia.Handlers;

/// <summary>
/// Removes the native borders of the form controls; the Entry's are removed by MauiProgram.ModifyEntry.
/// </summary>
public static class FormHandler
{
    public static void RemoveBorders()
    {
#if WINDOWS
        EditorHandler.Mapper.AppendToMapping("NoBorder", (handler, view) => handler.PlatformView.BorderThickness = new(0));
#endif
    }
}
