/*
 * Extension helpers converting between Unix-epoch seconds, DateTime values and offsets from the
 * current local time.
 */
using System;

namespace RestSharp.Authenticators.OAuth.Extensions
{
    internal static class TimeExtensions
    {
        public static DateTime FromNow(this TimeSpan value) => new DateTime((DateTime.Now + value).Ticks);

        public static DateTime FromUnixTime(this long seconds)
        {
            var epoch = new DateTime(1970, 1, 1);
            var unixTime = epoch.AddSeconds(seconds);
            // The epoch has unspecified kind, which ToLocalTime treats as UTC.
            return unixTime.ToLocalTime();
        }

        public static long ToUnixTime(this DateTime dateTime)
        {
            var epoch = new DateTime(1970, 1, 1);
            var unixTime = (dateTime - epoch).TotalSeconds;
            // The cast truncates fractions: 1.9 seconds becomes 1.
            return (long)unixTime;
        }
    }
}
