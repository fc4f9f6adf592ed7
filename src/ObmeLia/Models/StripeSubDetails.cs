/*
 * Holds subscription billing details read from JSON. The period end is a Unix-second timestamp,
 * and the nullable fields stay null when their keys are missing from the JSON.
 */
using System.Text.Json.Serialization;

namespace ObmeLia.Models;

public class StripeSubDetails
{
    [JsonPropertyName("current_period_end")]
    public int CurrentPeriodEnd {get; set;} // Unix
    
    [JsonPropertyName("cancel_at_period_end")]
    public bool CancelAtPeriodEnd {get; set;} 

    [JsonPropertyName("invoice_url")]
    public string? InvoiceUrl { get; set; }
    
    [JsonPropertyName("invoice_due_date")]
    public int? InvoiceDueDate { get; set; }

    [JsonPropertyName("cancel_at")]
    public int? CancelAt { get; set; }
    
    [JsonPropertyName("canceled_at")]
    public int? CanceledAt { get; set; }
}
