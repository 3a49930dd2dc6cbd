/*
 * Holds a family instance's placement point together with its facing, hand and normal direction
 * vectors.
 */
using Autodesk.Revit.DB;

namespace BelviLix.Plugins.Revit
{
    public class RevitFamilyInstanceLocation
    {
        public RevitFamilyInstanceLocation(XYZ location, XYZ facingOrientation, XYZ handOrientation)
        {
            Location = location;
            FacingOrientation = facingOrientation;
            HandOrientation = handOrientation;
            // Normal is derived as hand × facing, so hand (1,0,0) and facing (0,1,0) give (0,0,1);
            // swapping the operands would flip its sign.
            Normal = HandOrientation.CrossProduct(FacingOrientation);
        }

        /// <summary>
        /// Takes the normal as given, without checking it against the other two vectors.
        /// </summary>
        public RevitFamilyInstanceLocation(XYZ location, XYZ facingOrientation, XYZ handOrientation, XYZ normal)
        {
            Location = location;
            FacingOrientation = facingOrientation;
            HandOrientation = handOrientation;
            Normal = normal;
        }

        public XYZ Location { get; set; }
        public XYZ FacingOrientation { get; set; }
        public XYZ HandOrientation { get; set; }
        public XYZ Normal { get; set; }
    }
}
