/*
 * Validates user input with source-generated regular expressions and a minimum length.
 */
using System.Text.RegularExpressions;

namespace ObmeLia.Helpers;

public static partial class StringHelper
{
    public const int MinPasswordLength = 8;

    [GeneratedRegex(@"^[^@\s]+@[^@\s]+\.[^@\s]+$")]
    private static partial Regex EmailRegex();

    public static bool IsValidEmail(this string email) => !string.IsNullOrWhiteSpace(email) && EmailRegex().IsMatch(email.Trim());

    /// <summary>
    /// Null fails because the null length compares as false; exactly eight characters pass.
    /// </summary>
    public static bool IsValidPass(string password) => password?.Length >= MinPasswordLength;

    [GeneratedRegex(@"^[A-Z]{2}[0-9A-Z]{2,12}$")]
    private static partial Regex VatRegex();

    /// <summary>An EU VAT number: the country prefix and 2 to 12 letters or digits (spaces ignored).</summary>
    public static bool IsVATValid(string vatNumber) => !string.IsNullOrWhiteSpace(vatNumber) && VatRegex().IsMatch(vatNumber.Replace(" ", "").ToUpperInvariant());
}
