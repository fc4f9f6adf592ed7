/*
 * Toggle settings extending CommonSettings with a JSON list of toggle items and the current
 * toggled state.
 */
using System.Collections.ObjectModel;
using System.Text.Json.Serialization;

namespace ObmeLia.Models.Settings
{
    public class ToggleSettings : CommonSettings
    {
        [JsonPropertyName("items")]
        public ObservableCollection<ToggleItem> Items { get; set; }
        [JsonPropertyName("is_toggled")]
        public bool IsToggled { get; set; }
    }
}
