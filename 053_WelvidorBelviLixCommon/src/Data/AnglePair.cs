/*
 * Holds two angles with a route index and a list of secondary pairs, and gives pairs a tolerant
 * equality and a descending order. Equality treats angles within 0.001 as equal. Find and
 * CompareTo both rely on that equality before doing anything else.
 */
using System;
using System.Collections.Generic;

namespace Welvidor.BelviLix.Common.Data
{
    public class AnglePair : IEquatable<AnglePair>, IComparable<AnglePair>
    {
        public AnglePair(double angle1, double angle2, int routeIndex)
        {
            Angle1        = angle1;
            Angle2        = angle2;
            RouteIndex    = routeIndex;
            // Starts empty, so AddSecondaryPair can append right away.
            SecondaryList = new List<AnglePair>();
        }

        /// <summary>
        /// Same as the first constructor but also sets IsSolutionForAll, which the first leaves
        /// false.
        /// </summary>
        public AnglePair(double angle1, double angle2, int routeIndex, bool solutionForAll)
        {
            Angle1           = angle1;
            Angle2           = angle2;
            RouteIndex       = routeIndex;
            SecondaryList    = new List<AnglePair>();
            IsSolutionForAll = solutionForAll;
        }

        public double       Angle1           { get; private set; }
        public double       Angle2           { get; private set; }
        public int          RouteIndex       { get; private set; }
        public List<AnglePair> SecondaryList    { get; set; }
        public bool         IsSolutionForAll { get; set; }

        /// <summary>
        /// Linear scan that returns the first element matching within tolerance, or null when
        /// nothing matches or the list is empty.
        /// </summary>
        public static AnglePair Find(List<AnglePair> pairs, AnglePair pair)
        {
            foreach (AnglePair item in pairs)
            {
                if (item.Equals(pair))
                {
                    return(item);
                }
            }
            return(null);
        }

        public void AddSecondaryPair(AnglePair pair)
        {
            SecondaryList.Add(pair);
        }

        public virtual int CompareTo(AnglePair pair)
        {
            // Pairs within 0.001 on both angles return 0 here, so the exact comparison below only
            // sees pairs that differ.
            if (Equals(pair))
            {
                return(0);
            }
            if (Angle1 == pair.Angle1)
            {
                if (Angle2 < pair.Angle2)
                {
                    return(1);
                }
                return(-1);
            }

            // Descending order: (10,5) against (20,5) returns 1, so (20,5) sorts first.
            if (Angle1 < pair.Angle1)
            {
                return(1);
            }
            return(-1);
        }

        public override bool Equals(object pair)
        {
            if (pair is AnglePair anglePair)
            {
                return(Equals(anglePair));
            }
            return(false);
        }

        public override int GetHashCode()
        {
            string str = Angle1.ToString() + Angle2.ToString();
            return(str.GetHashCode());
        }

        public virtual bool Equals(AnglePair pair)
        {
            if (pair == null)
            {
                return(false);
            }

            // Both angles must be within 0.001: 1.0004 matches 1.0, but 1.002 does not.
            if (Math.Abs(Angle1 - pair.Angle1) < 0.001 && Math.Abs(Angle2 - pair.Angle2) < 0.001)
            {
                return(true);
            }
            return(false);
        }
    }
}
