/*
 * Deserialization target for a JSON object carrying one integer balance.
 */
using System.Text.Json.Serialization;

namespace ObmeLia.Models;

public class BalanceData
{
    [JsonPropertyName("balance")]
    public int Balance { get; set; }
}
