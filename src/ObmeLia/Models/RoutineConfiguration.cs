/*
 * Reads and writes a routine control whose settings object takes the class its type field names.
 * Reading parses the element into a JSON document, copies id and type, then deserializes settings
 * as the class SettingsType picks. Writing uses the settings' runtime type, so subclass fields
 * survive a round trip.
 */
using System.Text.Json;
using System.Text.Json.Serialization;
using ObmeLia.Models.Settings;

namespace ObmeLia.Models;

/// <summary>
/// One control of a routine's UI ("toggle", "grid", "button", "meter"); its settings are read as the type that its "type" names.
/// </summary>
[JsonConverter(typeof(RoutineElementConverter<RoutineConfiguration>))]
public class RoutineConfiguration
{
    [JsonPropertyName("id")]
    public string? Id { get; set; }

    [JsonPropertyName("type")]
    public string? Type { get; set; }

    [JsonPropertyName("settings")]
    public CommonSettings? Settings { get; set; }

    /// <summary>
    /// Matching ignores case, so "Grid" and "GRID" both give GridSettings; a null or unknown type
    /// falls back to CommonSettings.
    /// </summary>
    public static Type SettingsType(string? type) => type?.ToLowerInvariant() switch
    {
        "toggle" => typeof(ToggleSettings),
        "grid" => typeof(GridSettings),
        "meter" => typeof(MeterSettings),
        "button" => typeof(ButtonSettings),
        _ => typeof(CommonSettings)
    };
}

public class RoutineElementConverter<T> : JsonConverter<T> where T : RoutineConfiguration, new()
{
    public override T Read(ref Utf8JsonReader reader, Type typeToConvert, JsonSerializerOptions options)
    {
        // Parsing the whole element first lets "type" be read even when it comes after "settings"
        // in the JSON.
        using var doc = JsonDocument.ParseValue(ref reader);
        var root = doc.RootElement;
        // The new() constraint lets the same converter build GridItem and ToggleItem too.
        var item = new T
        {
            Id = root.TryGetProperty("id", out var id) ? id.GetString() : null,
            Type = root.TryGetProperty("type", out var type) ? type.GetString() : null
        };
        // Settings that are missing, null or not an object leave Settings null.
        if (root.TryGetProperty("settings", out var settings) && settings.ValueKind == JsonValueKind.Object)
            item.Settings = (CommonSettings?)settings.Deserialize(RoutineConfiguration.SettingsType(item.Type), options);
        return item;
    }

    public override void Write(Utf8JsonWriter writer, T value, JsonSerializerOptions options)
    {
        writer.WriteStartObject();
        writer.WriteString("id", value.Id);
        writer.WriteString("type", value.Type);
        writer.WritePropertyName("settings");
        // A null Settings is written as a JSON null.
        JsonSerializer.Serialize(writer, value.Settings, value.Settings?.GetType() ?? typeof(CommonSettings), options);
        writer.WriteEndObject();
    }
}
