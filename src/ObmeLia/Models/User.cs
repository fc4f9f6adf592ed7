/*
 * User record stored by Realm with Id as its primary key and mapped from JSON. DoNotNotify keeps
 * property-change weaving off these properties, and Preserve keeps every member from being
 * trimmed.
 */
using PropertyChanged;
using Realms;
using System.Text.Json.Serialization;

namespace ObmeLia.Models;

[Preserve(AllMembers = true)]
public class User : RealmObject
{
    [PrimaryKey]
    [DoNotNotify]
    [JsonPropertyName("id")]
    public string? Id { get; set; }

    [DoNotNotify]
    [JsonPropertyName("firstName")]
    public string? FirstName { get; set; }

    [DoNotNotify]
    [JsonPropertyName("lastName")]
    public string? LastName { get; set; }

    [DoNotNotify]
    [JsonPropertyName("password")]
    public string? Password { get; set; }

    [DoNotNotify]
    [JsonPropertyName("email")]
    public string? Email { get; set; }
}
