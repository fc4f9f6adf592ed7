// Stand-in for the vendor's REST service: the answer envelope the client reads, and request helpers.
// Every answer is HTTP 200; success and failure are told by "statusCode" in the body.
using System.Text.Encodings.Web;
using System.Text.Json;
using System.Text.Json.Serialization;

namespace DriveService;

public sealed record Envelope(
    [property: JsonPropertyName("statusCode")] int StatusCode,
    [property: JsonPropertyName("data")] object? Data,
    [property: JsonPropertyName("error")] object? Error);

public static class Api
{
    public static readonly JsonSerializerOptions Json = new(JsonSerializerDefaults.Web)
    {
        PropertyNamingPolicy = JsonNamingPolicy.SnakeCaseLower,
        PropertyNameCaseInsensitive = true,
        Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping,
    };

    public static IResult Ok(object? data = null) => Results.Json(new Envelope(200, data ?? "OK", null), Json);

    /// <summary>An error for endpoints whose error type is StringErrorResponse: {"error": message}.</summary>
    public static IResult Fail(int status, string message) =>
        Results.Json(new Envelope(status, null, new Dictionary<string, string> { ["error"] = message }), Json);

    /// <summary>An error for endpoints whose error type is a plain string.</summary>
    public static IResult FailText(int status, string message) => Results.Json(new Envelope(status, null, message), Json);

    /// <summary>Field errors, keyed by the request field: {"email": message}.</summary>
    public static IResult FailFields(int status, Dictionary<string, string> errors) =>
        Results.Json(new Envelope(status, null, errors), Json);

    /// <summary>The JSON body as T, or null when it is missing or not T.</summary>
    public static async Task<T?> Body<T>(HttpContext ctx) where T : class
    {
        try { return await JsonSerializer.DeserializeAsync<T>(ctx.Request.Body, Json); }
        catch (JsonException) { return null; }
    }

    /// <summary>The user the auth filter found for this request.</summary>
    public static User Me(this HttpContext ctx) => (User)ctx.Items[nameof(User)]!;

    /// <summary>This server's own address, for links it hands out (invoices, checkout).</summary>
    public static string Link(this HttpContext ctx, string path) =>
        $"{ctx.Request.Scheme}://{ctx.Request.Host}/api/{path}";

    public static bool Blank(string? s) => string.IsNullOrWhiteSpace(s);

    public static decimal Money(decimal value) => Math.Round(value, 2, MidpointRounding.AwayFromZero);
}
