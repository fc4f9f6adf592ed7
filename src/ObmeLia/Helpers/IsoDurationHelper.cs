/*
 * Converts ISO 8601 duration strings into a TimeSpan or into display text. Both formatters call
 * ParseIsoDuration, which reads seven integer fields using a regex and ParseInt, and then write
 * out only the fields they use. ParseDurationToTimeSpan has its own anchored regex, which has no
 * week group.
 */
using System;
using System.Linq;
using System.Text.RegularExpressions;

namespace ObmeLia.Helpers
{
    public static class IsoDurationHelper
    {
        public static TimeSpan ParseDurationToTimeSpan(string isoDuration)
        {
            if (string.IsNullOrWhiteSpace(isoDuration))
                return TimeSpan.Zero;

            // ISO 8601 regex: P[n]Y[n]M[n]DT[n]H[n]M[n]S
            Regex regex = new Regex(@"^P(?:(\d+)Y)?(?:(\d+)M)?(?:(\d+)D)?(?:T(?:(\d+)H)?(?:(\d+)M)?(?:(\d+)S)?)?");
            // The pattern is anchored only at the start and every group is optional, so any input
            // beginning with "P" matches, even "P" alone, which gives zero.
            Match match = regex.Match(isoDuration);

            if (!match.Success)
                return TimeSpan.Zero;

            // Groups 1 and 2 (years and months) are matched but never read, so "P1Y2D" gives two
            // days.
            int days = ParseInt(match.Groups[3].Value);  // Days
            int hours = ParseInt(match.Groups[4].Value);
            int minutes = ParseInt(match.Groups[5].Value);
            int seconds = ParseInt(match.Groups[6].Value);

            // The constructor carries overflowing fields upward, so "PT90M" becomes 1 hour 30
            // minutes.
            return new TimeSpan(days, hours, minutes, seconds);
        }

        /// <summary>
        ///     Turns a ISO 8601 into human readable text
        /// </summary>
        /// <param name="isoDuration">Normal ISO-Duration</param>
        /// <returns> A string like "1 year 3 months 3 days 3 hours 4 minutes 54 seconds </returns>
        public static string FormatIsoDuration(string isoDuration)
        {
            // A null input throws from Regex.Match, and input without a "P" gives all zeros.
            var (years, months, weeks, days, hours, minutes, seconds) = ParseIsoDuration(isoDuration);

            var result = new System.Text.StringBuilder();
            // Parts are added only when nonzero and always from largest to smallest, so "P1DT2H"
            // gives "1 day 2 hours" using the resource words.
            AddPart(result, years, ApplicationResources.AppResources.year, ApplicationResources.AppResources.years);
            AddPart(result, months, ApplicationResources.AppResources.month, ApplicationResources.AppResources.months);
            AddPart(result, weeks, ApplicationResources.AppResources.week, ApplicationResources.AppResources.weeks);
            AddPart(result, days, ApplicationResources.AppResources.day, ApplicationResources.AppResources.days);
            AddPart(result, hours, ApplicationResources.AppResources.hour, ApplicationResources.AppResources.hours);
            AddPart(result, minutes, ApplicationResources.AppResources.minute, ApplicationResources.AppResources.minutes);
            AddPart(result, seconds, ApplicationResources.AppResources.second, ApplicationResources.AppResources.seconds);

            return result.Length > 0 ? result.ToString() : "0 seconds"; // Fallback for invalid input
        }

        public static string FormatShortDuration(string isoDuration)
        {
            // Years, months, weeks and seconds are discarded here.
            var (_, _, _, days, hours, minutes, _) = ParseIsoDuration(isoDuration);

            var result = new System.Text.StringBuilder();
            if (days > 0) result.Append($"{days} d ");
            if (hours > 0) result.Append($"{hours} h ");
            // Minutes are written whenever nothing else was, so "PT45S" gives "0 min".
            if (minutes > 0 || result.Length == 0) result.Append($"{minutes} min");

            // Trim removes the trailing space left when minutes are skipped, so "PT2H" gives "2
            // h".
            return result.ToString().Trim();
        }

        private static (int Years, int Months, int Weeks, int Days, int Hours, int Minutes, int Seconds) ParseIsoDuration(string isoDuration)
        {
            // The pattern is unanchored, so the match starts at the first "P" anywhere in the
            // string.
            var regex = new System.Text.RegularExpressions.Regex(@"P(?:([0-9]+)Y)?(?:([0-9]+)M)?(?:([0-9]+)W)?(?:([0-9]+)D)?(?:T(?:([0-9]+)H)?(?:([0-9]+)M)?(?:([0-9]+)S)?)?");
            var match = regex.Match(isoDuration);

            if (!match.Success)
            {
                return (0, 0, 0, 0, 0, 0, 0);
            }

            int years = ParseInt(match.Groups[1].Value);
            int months = ParseInt(match.Groups[2].Value);
            int weeks = ParseInt(match.Groups[3].Value);
            int days = ParseInt(match.Groups[4].Value);
            int hours = ParseInt(match.Groups[5].Value);
            int minutes = ParseInt(match.Groups[6].Value);
            int seconds = ParseInt(match.Groups[7].Value);

            return (years, months, weeks, days, hours, minutes, seconds);
        }

        /// <summary>
        /// An empty group means the field was absent and counts as zero, while digit runs beyond
        /// int range make int.Parse throw.
        /// </summary>
        private static int ParseInt(string value) => string.IsNullOrEmpty(value) ? 0 : int.Parse(value);

        private static void AddPart(System.Text.StringBuilder builder, int value, string singular, string plural)
        {
            if (value > 0)
            {
                // The separator goes only between parts, never before the first one.
                if (builder.Length > 0)
                {
                    builder.Append(" ");
                }
                builder.Append(value).Append(" ").Append(value == 1 ? singular : plural);
            }
        }
    }
}
