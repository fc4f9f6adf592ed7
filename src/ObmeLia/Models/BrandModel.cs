/*
 * Brand model bound from JSON and linked to a part model through PartModelId.
 */
using System.Text.Json.Serialization;

namespace ObmeLia.Models;

public class BrandModel
{
    [JsonPropertyName("id")]
    public string Id { get; set; }

    [JsonPropertyName("name")]
    public string Name { get; set; }

    [JsonPropertyName("description")]
    public string Description { get; set; }

    [JsonPropertyName("part_model_id")]
    public string PartModelId { get; set; }

    /// <summary>
    /// Has no JsonPropertyName, so it binds only under its own property name.
    /// </summary>
    public bool HasManual { get; set; }
}
