/*
 * Represents a part number from the server and splits it around a search match for highlighted
 * display, using the same rules as PartServerModel's name highlighting.
 */
using CommunityToolkit.Mvvm.ComponentModel;
using System;
using System.Text.Json.Serialization;

namespace ObmeLia.Models
{
    public partial class PartServerNumber : ObservableObject
    {
        [JsonPropertyName("number")]
        public string Number { get; set; }

        [JsonPropertyName("part_model_id")]
        public string PartModelId { get; set; }

        /// <summary>
        /// Not read from JSON, unlike the part model's has_manual field.
        /// </summary>
        public bool HasManual { get; set; }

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
        /// Example: Number "AB-123-X" with search "123" gives index 3, Prefix "AB-", Highlight
        /// "123", Suffix "-X", and only IsMiddleHighlighted true.
        /// </summary>
        public void UpdateHighlightProperties(string searchText)
        {
            // These defaults show the full Number unhighlighted, which is what an empty search, an
            // empty Number or no match keeps.
            Prefix = Number;
            Highlight = string.Empty;
            Suffix = string.Empty;
            IsStartHighlighted = false;
            IsMiddleHighlighted = false;
            IsEndHighlighted = false;

            if (string.IsNullOrEmpty(searchText) || string.IsNullOrEmpty(Number))
                return;

            int index = Number.IndexOf(searchText, StringComparison.OrdinalIgnoreCase);
            if (index < 0)
                return;

            int highlightLength = searchText.Length;

            Prefix = Number.Substring(0, index);
            // Copied from Number, so the shown match keeps the number's case, not the case of the
            // typed search.
            Highlight = Number.Substring(index, highlightLength);
            Suffix = Number.Substring(index + highlightLength);

            IsStartHighlighted = (index == 0);
            IsEndHighlighted = (index + highlightLength == Number.Length);
            IsMiddleHighlighted = !IsStartHighlighted && !IsEndHighlighted;
        }
    }
}
