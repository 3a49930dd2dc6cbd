/*
 * Equality comparers that let Revit colors, colors with transparency and walls be matched by value
 * in hashed collections such as Dictionary and HashSet. Colors compare by their red, green and
 * blue channels, with transparency added for the second type, and walls compare by element Id.
 * Each hash code is the hash of a formatted string built from those same fields, so objects that
 * Equals treats as equal get equal hash codes.
 */
using Autodesk.Revit.DB;
using System.Collections.Generic;

namespace RalreRen
{
    /// <summary>
    /// class RevitColorComparer
    /// </summary>
    public class RevitColorComparer : IEqualityComparer<Color>
    {
        #region Public methods

        /// <summary>
        /// Equals
        /// </summary>
        public virtual bool Equals(Color color1, Color color2)
        {
            // Two nulls are equal; a null and a non-null are not.
            if (null == color1)
            {
                return (null == color2);
            }
            else if (null != color2)
            {
                return (color1.Red == color2.Red && color1.Green == color2.Green
                    && color1.Blue == color2.Blue);
            }

            return false;
        }

        /// <summary>
        /// GetHashCode
        /// </summary>
        public virtual int GetHashCode(Color color)
        {
            if (null == color)
            {
                return string.Empty.GetHashCode();
            }

            // The channels are joined into text before hashing, e.g. red 255, green 0, blue 0
            // gives "255 + 0 + 0"; the separators keep (1,23,4) and (12,3,4) apart.
            return string.Format("{0} + {1} + {2}", color.Red, color.Green, color.Blue).GetHashCode();
        }

        #endregion // Public methods
    }

    /// <summary>
    /// class ColorWithTransparencyComparer
    /// </summary>
    public class ColorWithTransparencyComparer : IEqualityComparer<ColorWithTransparency>
    {
        #region Public methods

        /// <summary>
        /// Equals
        /// </summary>
        public virtual bool Equals(ColorWithTransparency color1, ColorWithTransparency color2)
        {
            if (null == color1)
            {
                return (null == color2);
            }
            else if (null != color2)
            {
                // Transparency is part of equality, so the same RGB with different transparency
                // compares unequal.
                return (color1.GetRed() == color2.GetRed()
                    && color1.GetGreen() == color2.GetGreen()
                    && color1.GetBlue() == color2.GetBlue()
                    && color1.GetTransparency() == color2.GetTransparency());
            }

            return false;
        }

        /// <summary>
        /// GetHashCode
        /// </summary>
        public virtual int GetHashCode(ColorWithTransparency color)
        {
            if (null == color)
            {
                return string.Empty.GetHashCode();
            }

            return string.Format("{0} + {1} + {2} + {3}", color.GetRed(), color.GetGreen(),
                color.GetBlue(), color.GetTransparency()).GetHashCode();
        }
        #endregion // Public methods
    }

    /// <summary>
    /// class WallComparer
    /// </summary>
    public class WallComparer : IEqualityComparer<Wall>
    {
        #region Public methods

        /// <summary>
        /// Equals
        /// </summary>
        public virtual bool Equals(Wall wall1, Wall wall2)
        {
            if (null == wall1)
            {
                return (null == wall2);
            }
            else if (null != wall2)
            {
                // Walls match by Id only, so two separately obtained Wall objects for the same
                // element are equal.
                return (wall1.Id == wall2.Id);
            }

            return false;
        }

        /// <summary>
        /// GetHashCode
        /// </summary>
        public virtual int GetHashCode(Wall wall)
        {
            if (null == wall)
            {
                return string.Empty.GetHashCode();
            }

            return string.Format("Wall Id: {0}", wall.Id).GetHashCode();
        }
     
        #endregion // Public methods
    }
}
