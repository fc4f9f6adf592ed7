/*
 * Describes two JSON shapes of quants packages: the first also carries a discount and a Google
 * product id, the Stripe one has neither.
 */
using System.Text.Json.Serialization;

namespace ObmeLia.Models;

public class QuantsPackage
{
    [JsonPropertyName("id")]
    public string? Id { get; set; }

    [JsonPropertyName("amount")]
    public int Amount { get; set; }

    [JsonPropertyName("discount")]
    public int Discount { get; set; }

    /// <summary>
    /// Decimal keeps the price exact, unlike StripePlan's double.
    /// </summary>
    [JsonPropertyName("price")]
    public decimal Price { get; set; }

    [JsonPropertyName("currency")]
    public string? Currency { get; set; }

    [JsonPropertyName("google_product_id")]
    public string? GoogleProductId { get; set; }
}

public class QuantsStripePackage
{
    [JsonPropertyName("id")]
    public string? Id { get; set; }

    [JsonPropertyName("amount")]
    public int Amount { get; set; }

    [JsonPropertyName("price")]
    public decimal Price { get; set; }

    [JsonPropertyName("currency")]
    public string? Currency { get; set; }
}
