/*
 * Carries a user's account, address and VAT details as read from JSON, each property tied to its
 * snake_case field by JsonPropertyName. Every string and both VAT rates are nullable, so a field
 * missing from the JSON stays null, while the two flags default to false.
 */
using System.Text.Json.Serialization;

namespace ObmeLia.Models;

public class UserProfile
{
    [JsonPropertyName("id")]
    public string? Id { get; set; }

    [JsonPropertyName("name")]
    public string? Name { get; set; }

    [JsonPropertyName("email")]
    public string? Email { get; set; }

    [JsonPropertyName("legal_type")]
    public string? LegalType { get; set; }

    [JsonPropertyName("vat_number")]
    public string? VatNumber { get; set; }

    [JsonPropertyName("vat_number_validation_status")]
    public string? VatNumberValidationStatus { get; set; }

    [JsonPropertyName("vat_value_for_goods")]
    public decimal? VatValueForGoods { get; set; }

    [JsonPropertyName("vat_value_for_electronic_services")]
    public decimal? VatValueForElectronicServices { get; set; }

    [JsonPropertyName("country")]
    public string? Country { get; set; }

    [JsonPropertyName("city")]
    public string? City { get; set; }

    [JsonPropertyName("address")]
    public string? Address { get; set; }

    [JsonPropertyName("address2")]
    public string? Address2 { get; set; }

    [JsonPropertyName("zip")]
    public string? Zip { get; set; }

    [JsonPropertyName("registration_number")]
    public string? RegistrationNumber { get; set; }

    [JsonPropertyName("is_ready_to_pay")]
    public bool IsReadyToPay { get; set; }

    [JsonPropertyName("is_active")]
    public bool IsActive { get; set; }

    /// <summary>
    /// Compares against the exact lowercase text "valid", so a null status or any other text,
    /// "Valid" included, gives false.
    /// </summary>
    public bool IsVatNumberValid => VatNumberValidationStatus == "valid";
}
