using System.Text.RegularExpressions;

namespace ObmeLia.Helpers;

public static partial class StringHelper
{
    public const int MinPasswordLength = 8;

    [GeneratedRegex(@"^[^@\s]+@[^@\s]+\.[^@\s]+$")]
    private static partial Regex EmailRegex();

    public static bool IsValidEmail(this string email) => !string.IsNullOrWhiteSpace(email) && EmailRegex().IsMatch(email.Trim());

    public static bool IsValidPass(string password) => password?.Length >= MinPasswordLength;
}
