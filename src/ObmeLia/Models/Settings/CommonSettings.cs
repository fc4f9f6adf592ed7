/*
 * Base settings read from JSON by System.Text.Json, giving label, price, state, script and a
 * progress-bar flag, plus an observable busy flag for the UI.
 */
using CommunityToolkit.Mvvm.ComponentModel;
using System.Text.Json.Serialization;

namespace ObmeLia.Models.Settings
{
    public partial class CommonSettings : ObservableObject
    {
        [JsonPropertyName("label")]
        public String Label { get; set; }
        [JsonPropertyName("price")]
        public int Price { get; set; }
        [JsonPropertyName("state")]
        public String State { get; set; }
        [JsonPropertyName("script")]
        public String Script { get; set; }

        /// <summary>
        /// The toolkit's generator makes an IsBusy property from this field; only that property
        /// raises change notifications here, and partial lets the generated code join the class.
        /// </summary>
        [JsonIgnore]
        [ObservableProperty]
        private bool isBusy;

        [JsonPropertyName("progress_bar")]
        public bool ProgressBar { get; set; }
    }
}
