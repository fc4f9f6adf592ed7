using ObmeLia.Enums;
using System;

namespace ObmeLia.Helpers
{
    public static class PlatformHelper
    {
        /// <summary>
        /// Converts a string representation of a platform to its corresponding PlatformEnum value.
        /// </summary>
        /// <param name="platform">The platform name in string form.</param>
        /// <returns>The corresponding PlatformEnum value, or PlatformEnum.Unknown if not recognized.</returns>
        public static PlatformEnum ToPlatformEnum(this string platform)
        {
            return platform?.ToLower() switch
            {
                "google" => PlatformEnum.Google,
                "apple" => PlatformEnum.Apple,
                "stripe" => PlatformEnum.WinUI,
                "internal" => PlatformEnum.Internal,
                _ => PlatformEnum.Unknown,
            };
        }
    }
}
