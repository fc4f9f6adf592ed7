/*
 * Extends common settings with a direction and an observable item list; each GridItem is a routine
 * control read by the same element converter.
 */
using System.Collections.ObjectModel;
using System.Text.Json.Serialization;

namespace ObmeLia.Models.Settings;

public class GridSettings : CommonSettings
{
    [JsonPropertyName("direction")]
    public string? Direction { get; set; }

    [JsonPropertyName("items")]
    public ObservableCollection<GridItem> Items { get; set; }

    [JsonConverter(typeof(RoutineElementConverter<GridItem>))]
    public class GridItem : RoutineConfiguration
    {
    }
}
