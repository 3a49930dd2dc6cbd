/*
 * Keeps running averages of download and insert durations for each InsertType and returns them as
 * estimates. Each table starts from a default guess with a sample count of zero. The Add methods
 * fold a measured duration into the mean, and the Get methods read it, both under a lock on the
 * table itself, so an update and a read never interleave.
 */
using System;
using System.Collections.Generic;
using RenriRix.Enums;
using RenriRix.Utils;

namespace RenriRix.Handlers
{
    internal static class MultiInsertEstimationHandler
    {
        #region Average Download Duration Dictionary
        /// <summary>
        /// Each value pairs the current average with the number of recorded samples; a starting
        /// count of zero means the default carries no weight once a real sample arrives.
        /// </summary>
        private static Dictionary<InsertType, Tuple<TimeSpan, int>> AverageDownloadDurationDictionary { get; } =
            new Dictionary<InsertType, Tuple<TimeSpan, int>>
            {
                // First guesses at default values
                { InsertType.Unknown, new Tuple<TimeSpan, int>(new TimeSpan(0,0,5), 0) },
                { InsertType.QpdFamily, new Tuple<TimeSpan, int>(new TimeSpan(0,0,30), 0) },
                { InsertType.QpdFamilyWithLod, new Tuple<TimeSpan, int>(new TimeSpan(0,2,0), 0) },
                { InsertType.QpdVariant, new Tuple<TimeSpan, int>(new TimeSpan(0,0,3), 0) },
                { InsertType.QpdVariantWithLod, new Tuple<TimeSpan, int>(new TimeSpan(0,0,30), 0) },
                { InsertType.RfaToProject, new Tuple<TimeSpan, int>(new TimeSpan(0,0,3), 0) }
            };

        public static void AddDownloadRecord(InsertType type, TimeSpan time)
        {
            lock (AverageDownloadDurationDictionary)
            {
                // Types missing from the table are ignored here, while GetDownloadEstimate throws
                // KeyNotFoundException for them.
                if (AverageDownloadDurationDictionary.TryGetValue(type, out Tuple<TimeSpan, int> currentAverage))
                {
                    // The mean is updated in ticks as (average × count + new) / (count + 1). With
                    // the QpdFamily default of 30 s and a count of 0, a 40 s record gives 40 s
                    // with a count of 1, and a following 20 s record gives (40 + 20) / 2 = 30 s
                    // with a count of 2.
                    TimeSpan newTimeSpan = TimeSpan.FromTicks((currentAverage.Item1.Ticks * currentAverage.Item2 + time.Ticks) / (currentAverage.Item2 + 1));
                    // Tuple is immutable, so a new pair replaces the entry.
                    AverageDownloadDurationDictionary[type] = new Tuple<TimeSpan, int>(newTimeSpan, currentAverage.Item2 + 1);
                }
            }
        }

        public static TimeSpan GetDownloadEstimate(InsertType type)
        {
            lock (AverageDownloadDurationDictionary)
            {
                return AverageDownloadDurationDictionary[type].Item1;
            }
        }
        #endregion

        #region Average Insert Duration Dictionary
        /// <summary>
        /// This table uses the same layout and update rule as the download table; only the
        /// QpdFamilyWithLod default differs, at three minutes instead of two.
        /// </summary>
        private static Dictionary<InsertType, Tuple<TimeSpan, int>> AverageInsertDurationDictionary { get; } =
            new Dictionary<InsertType, Tuple<TimeSpan, int>>
            {
                // First guesses at default values
                { InsertType.Unknown, new Tuple<TimeSpan, int>(new TimeSpan(0,0,5), 0) },
                { InsertType.QpdFamily, new Tuple<TimeSpan, int>(new TimeSpan(0,0,30), 0) },
                { InsertType.QpdFamilyWithLod, new Tuple<TimeSpan, int>(new TimeSpan(0,3,0), 0) },
                { InsertType.QpdVariant, new Tuple<TimeSpan, int>(new TimeSpan(0,0,3), 0) },
                { InsertType.QpdVariantWithLod, new Tuple<TimeSpan, int>(new TimeSpan(0,0,30), 0) },
                { InsertType.RfaToProject, new Tuple<TimeSpan, int>(new TimeSpan(0,0,3), 0) }
            };

        public static void AddInsertRecord(InsertType type, TimeSpan time)
        {
            lock (AverageInsertDurationDictionary)
            {
                if (AverageInsertDurationDictionary.TryGetValue(type, out Tuple<TimeSpan, int> currentAverage))
                {
                    TimeSpan newTimeSpan = TimeSpan.FromTicks((currentAverage.Item1.Ticks * currentAverage.Item2 + time.Ticks) / (currentAverage.Item2 + 1));
                    AverageInsertDurationDictionary[type] = new Tuple<TimeSpan, int>(newTimeSpan, currentAverage.Item2 + 1);
                }
            }
        }

        public static TimeSpan GetInsertEstimate(InsertType type)
        {
            lock (AverageInsertDurationDictionary)
            {
                return AverageInsertDurationDictionary[type].Item1;
            }
        }
        #endregion
    }
}
