/*
 * Brand entry deserialized from JSON together with its models, plus a display string that puts the
 * model count into a localized resource template.
 */
using ObmeLia.ApplicationResources;
using ObmeLia.Helpers;
using System.Text.Json.Serialization;

namespace ObmeLia.Models;

public class Brand
{
    [JsonPropertyName("id")]
    public string Id { get; set; }

    [JsonPropertyName("name")]
    public string Name { get; set; }

    [JsonPropertyName("icon")]
    public string Icon { get; set; }

    [JsonPropertyName("models")]
    public List<BrandModel> Models { get; set; }

    /// <summary>
    /// When HasAny is false the count is taken as 0, so a brand with no models still renders the
    /// template, showing 0.
    /// </summary>
    public string ModelCountString => string.Format(AppResources.Models, (this.Models.HasAny() ? this.Models.Count : 0));
}
