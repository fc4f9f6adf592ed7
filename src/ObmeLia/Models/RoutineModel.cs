/*
 * Holds one routine read from JSON, with its display text, icon and UI configurations. As an
 * ObservableObject it raises change notifications only for the two generated paged-configuration
 * properties; the plain auto-properties never notify.
 */
using CommunityToolkit.Mvvm.ComponentModel;
using ObmeLia.API.Requests;
using System.Collections.ObjectModel;
using System.Diagnostics.CodeAnalysis;
using System.Text.Json.Serialization;

namespace ObmeLia.Models
{
    public partial class RoutineModel:ObservableObject
    {
        [JsonPropertyName("name")]
        public string? Name { get; set; }

        [JsonPropertyName("rid")]
        public string? RoutineId { get; set; }

        [JsonPropertyName("icon")]
        public string? Icon { get; set; }

        [JsonPropertyName("run_button_label")]
        public string? RunButtonLabel{ get; set; }

        [JsonPropertyName("ui_configuration")]
        public ObservableCollection<RoutineConfiguration>? UIConfigurations { get; set; }

        [JsonPropertyName("short_description")]
        public string? ShortDescription {  get; set; } 

        [JsonPropertyName("description")]
        public string? Description { get; set; }
        public bool IsAllowed { get; set; }

        /// <summary>
        /// True only when Icon holds non-whitespace text. It is recomputed on every read but raises
        /// no notification when Icon changes.
        /// </summary>
        public bool HasIcon => !string.IsNullOrWhiteSpace(Icon);
        
        [ObservableProperty]
        private ObservableCollection<RoutineConfiguration>? configurationsToPage;
        [ObservableProperty]
        private List<RoutineConfiguration>? previousConfigurationsToPage;
    }
}
