/*
 * Turns a currency code into a display symbol, ignoring case. Unknown codes come back upper-cased,
 * and null or empty gives an empty string.
 */
namespace ObmeLia.Helpers;

public static class CurrencyHelper
{
    static readonly Dictionary<string, string> Symbols = new(StringComparer.OrdinalIgnoreCase)
    {
        ["eur"] = "€", ["usd"] = "$", ["gbp"] = "£", ["nok"] = "kr", ["sek"] = "kr", ["dkk"] = "kr", ["chf"] = "CHF", ["pln"] = "zł"
    };

    /// <summary>
    /// For example "Usd" gives "$", and the unlisted "jpy" gives "JPY".
    /// </summary>
    public static string GetCurrencySymbol(string currencyCode) =>
        string.IsNullOrEmpty(currencyCode) ? string.Empty
        : Symbols.TryGetValue(currencyCode, out var symbol) ? symbol : currencyCode.ToUpperInvariant();
}
