/*
 * Turns a JSON error element from a server response into either a string or an FWErrorResponse.
 * Any element kind or requested type it does not handle, and any JsonException, surfaces as
 * CommonWrongServerDataException. ParseErrorElementWithMessage wraps the same call and returns a
 * result-and-message tuple instead of throwing.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.Json;
using ObmeLia.API.Exceptions;
using ObmeLia.API.Responses.Errors;

namespace ObmeLia.API;

public static class JsonElementParser
{
    public static T ParseErrorElement<T>(JsonElement errorElement, JsonSerializerOptions? options = null)
    {
        // Used only when the caller passes null; case-insensitive matching lets keys differing
        // only in letter case still bind.
        options ??= new JsonSerializerOptions { PropertyNameCaseInsensitive = true };

        try
        {
            switch (errorElement.ValueKind)
            {
                case JsonValueKind.String:
                    if (typeof(T) == typeof(string))
                        return (T)(object)errorElement.GetString()!;

                    // A string element can only be read as string; asking for FWErrorResponse from
                    // "oops" ends here.
                    throw new CommonWrongServerDataException("Expected string type for errorElement, but requested type is not string.");

                case JsonValueKind.Object:
                    if (typeof(T) == typeof(string))
                    {
                        var errors = JsonSerializer.Deserialize<Dictionary<string, string>>(errorElement.GetRawText(), options);
                        // For {"email":"already used"} this returns "already used", the first
                        // value in the dictionary's enumeration order. A nested object or number
                        // as a value makes deserialization throw JsonException, which is rewrapped
                        // below.
                        if (errors != null && errors.Count > 0)
                            return (T)(object)errors.Values.FirstOrDefault()!;

                        throw new CommonWrongServerDataException("Error object is empty or invalid.");
                    }

                    if (typeof(T) == typeof(FWErrorResponse))
                    {
                        var response = JsonSerializer.Deserialize<T>(errorElement.GetRawText(), options);
                        if (response != null)
                            return response;

                        throw new CommonWrongServerDataException("Failed to deserialize errorElement to FWErrorResponse.");
                    }

                    // Object elements support only string and FWErrorResponse; any other T is
                    // rejected here.
                    throw new CommonWrongServerDataException("Expected object type for errorElement, but requested type is not supported.");

                default:
                    throw new CommonWrongServerDataException($"Unexpected JsonValueKind: {errorElement.ValueKind}");
            }
        }
        catch (JsonException ex)
        {
            // Keeps the serializer's message text but converts the exception type, so callers
            // catch a single type.
            throw new CommonWrongServerDataException("JSON deserialization error: " + ex.Message);
        }
    }

    /// <summary>
    /// Never rethrows: the known exception gives its own message, and any other exception gets a
    /// prefixed message. In both cases Result is default(T), which is null for reference types.
    /// </summary>
    public static (T? Result, string? ErrorMessage) ParseErrorElementWithMessage<T>(JsonElement errorElement, JsonSerializerOptions? options = null)
    {
        try
        {
            var result = ParseErrorElement<T>(errorElement, options);
            return (result, null);
        }
        catch (CommonWrongServerDataException ex)
        {
            return (default, ex.Message);
        }
        catch (Exception ex)
        {
            return (default, "Unexpected error during parsing: " + ex.Message);
        }
    }
}
