/*
 * Deserialized configuration that bundles one device with its list of part models.
 */
using System.Text.Json.Serialization;

namespace ObmeLia.Models;

public class ConfigurationModel
{
    [JsonPropertyName("device")]
    public DeviceModel Device { get; set; }

    [JsonPropertyName("part_models")]
    public IList<PartModel> PartModels { get; set; }
}
