/*
 * A routine control subtype that the shared element converter reads and writes.
 */
using System.Text.Json.Serialization;

namespace ObmeLia.Models.Settings;

[JsonConverter(typeof(RoutineElementConverter<ToggleItem>))]
public class ToggleItem : RoutineConfiguration
{
}
