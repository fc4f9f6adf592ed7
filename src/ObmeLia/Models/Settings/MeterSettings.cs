/*
 * The toolkit generates Value and Units properties that raise change notifications, so bound views
 * update when they change.
 */
using CommunityToolkit.Mvvm.ComponentModel;
using System.Text.Json.Serialization;

namespace ObmeLia.Models.Settings;

public partial class MeterSettings : CommonSettings
{
    [ObservableProperty]
    [property: JsonPropertyName("value")]
    private float value;

    [ObservableProperty]
    [property: JsonPropertyName("units")]
    private string? units;
}
