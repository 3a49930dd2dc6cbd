namespace Welvidor.BelviLix.Electrical.RiserDiagram
{
    using System;
    using System.Collections.Generic;
    using System.Linq;

    /// <summary>
    /// This class will inherit from IComparer to create a comparison calss that can be used to
    /// get a device with a sorted bounding box in 2 dimension
    /// </summary>
    public class SchematicCircuitDeviceComparer : IComparer<SchematicDevice>
    {
        private bool sortByLeftMostBoundingBox;

        private bool sortByTopMostBoundingBoxMax;

        /// <summary>
        /// Initializes a new instance of the <see cref="SchematicCircuitDeviceComparer"/> class.
        /// Constructor for the sort by bounding box order
        /// </summary>
        /// <param name="sortingKey">
        /// Enumerator for setting sort by.
        /// <see cref="SortingKey"/>
        /// </param>
        public SchematicCircuitDeviceComparer(SortingKey sortingKey)
        {
            switch (sortingKey)
            {
                case SortingKey.ByLeftMostBoundingBox: this.sortByLeftMostBoundingBox = true; break;
                case SortingKey.ByTopMostBoundingBox: this.sortByTopMostBoundingBoxMax = true; break;
            }
        }

        /// <summary>
        /// Compare two devices for sorting decision
        /// </summary>
        /// <param name="a">
        /// SchematicDevice a
        /// </param>
        /// <param name="b">
        /// SchematicDevice b
        /// </param>
        /// <returns>
        /// compared integer
        /// </returns>
        public int Compare(SchematicDevice a, SchematicDevice b)
        {
            // Nulls sort before any device.
            if (a == null && b != null)
            {
                return -1;
            }
            else if (a != null && b == null)
            {
                return 1;
            }
            else if (a == null && b == null)
            {
                return 0;
            }

            if (sortByLeftMostBoundingBox)
            {
                var scalar = -(Math.Abs(a.FamilySymbolBoundingBox.Min.X) + Math.Abs(b.FamilySymbolBoundingBox.Min.X));

                // Edges within 0.000001 of each other count as equal.
                if (Math.Abs(a.FamilySymbolBoundingBox.Min.X - b.FamilySymbolBoundingBox.Min.X) < 0.000001)
                {
                    return 0;
                }
                else
                {
                    // The same value is subtracted from both sides, so this orders by Min.X
                    // ascending: the leftmost edge comes first.
                    if (a.FamilySymbolBoundingBox.Min.X - scalar > b.FamilySymbolBoundingBox.Min.X - scalar)
                    {
                        return 1;
                    }
                    else
                    {
                        return -1;
                    }
                }
            }
            else if (sortByTopMostBoundingBoxMax)
            {
                var scalar = Math.Abs(a.FamilySymbolBoundingBox.Max.Y) + Math.Abs(b.FamilySymbolBoundingBox.Max.Y);

                if (Math.Abs(a.FamilySymbolBoundingBox.Max.Y - b.FamilySymbolBoundingBox.Max.Y) < 0.000001)
                {
                    return 0;
                }
                else
                {
                    // The same value appears on both sides, so this orders by Max.Y descending:
                    // the topmost edge comes first.
                    if (scalar - a.FamilySymbolBoundingBox.Max.Y > scalar - b.FamilySymbolBoundingBox.Max.Y)
                    {
                        return 1;
                    }
                    else
                    {
                        return -1;
                    }
                }
            }

            // A key other than the two handled leaves both flags false, and every pair then
            // compares equal.
            return 0;
        }
    }
}
