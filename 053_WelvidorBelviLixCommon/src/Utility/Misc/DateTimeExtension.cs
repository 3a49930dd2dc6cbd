/*
 * Converts a DateTime to whole seconds since the Unix epoch, rounding to the nearest second.
 */
using System;

namespace Welvidor.BelviLix.Common.Utility.Misc
{
    public static class DateTimeExtension
    {
        public static int PosixTimeStamp(DateTime time)
        {
            DateTime startTime = new DateTime(1970, 1, 1, 0, 0, 0, 0);
            return (int)Math.Round((time - startTime).TotalSeconds);
        }
    }
}
