/*
 * Represents a part from the server and splits its name around a search match so a view can draw
 * the matched text apart. The six observable fields are computed only in
 * UpdateHighlightProperties, so it must be called again after Name or the search text changes.
 */
using CommunityToolkit.Mvvm.ComponentModel;
using System;
using System.Text.Json.Serialization;

namespace ObmeLia.Models
{
    public partial class PartServerModel : ObservableObject
    {
        [JsonPropertyName("id")]
        public string Id { get; set; }

        [JsonPropertyName("name")]
        public string Name { get; set; }

        [JsonPropertyName("has_manual")]
        public bool HasManual { get; set; }

        [JsonPropertyName("is_locked")]
        public bool IsLocked { get; set; }

        [ObservableProperty]
        private string _prefix;

        [ObservableProperty]
        private string _highlight;

        [ObservableProperty]
        private string _suffix;

        [ObservableProperty]
        private bool _isStartHighlighted;

        [ObservableProperty]
        private bool _isMiddleHighlighted;

        [ObservableProperty]
        private bool _isEndHighlighted;

        /// <summary>
        /// Uses the first case-insensitive match; e.g. Name "Brake Pad" with search "pad" gives
        /// Prefix "Brake ", Highlight "Pad", Suffix "" and only IsEndHighlighted true.
        /// </summary>
        public void UpdateHighlightProperties(string searchText)
        {
            // Resets first, so an empty search, an empty Name or no match shows the whole Name as
            // Prefix with no flag set.
            Prefix = Name;
            Highlight = string.Empty;
            Suffix = string.Empty;
            IsStartHighlighted = false;
            IsMiddleHighlighted = false;
            IsEndHighlighted = false;

            if (string.IsNullOrEmpty(searchText) || string.IsNullOrEmpty(Name))
                return;

            int index = Name.IndexOf(searchText, StringComparison.OrdinalIgnoreCase);
            if (index < 0)
                return;

            int highlightLength = searchText.Length;

            Prefix = Name.Substring(0, index);
            // Taken from Name rather than searchText, so the highlight keeps Name's own letter
            // case.
            Highlight = Name.Substring(index, highlightLength);
            Suffix = Name.Substring(index + highlightLength);

            IsStartHighlighted = (index == 0);
            IsEndHighlighted = (index + highlightLength == Name.Length);
            // A match covering the whole Name sets both start and end, leaving middle false.
            IsMiddleHighlighted = !IsStartHighlighted && !IsEndHighlighted;
        }
    }
}
