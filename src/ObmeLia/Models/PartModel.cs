/*
 * Holds a part's name and routine names from JSON, plus BrandName and RoutinesUI, which carry no
 * JSON name attributes.
 */
using CommunityToolkit.Mvvm.ComponentModel;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Text.Json.Serialization;

namespace ObmeLia.Models;

public partial class PartModel : ObservableObject
{
    [JsonPropertyName("name")]
    public string Name { get; set; }

    [JsonPropertyName("routines")]
    public IList<string> Routines { get; set; }

    public string BrandName { get; set; }

    public IList<RoutineModel> RoutinesUI { get; set; }
}
