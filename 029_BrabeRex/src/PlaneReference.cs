/*
 * Serializable reference to a plane: an id, a root part type, the plane geometry and an optional
 * link instance id. Accessors read and write the origin and normal on the held Plane.
 */
using System;

namespace BrabeRex
{
    [Serializable]
    public class PlaneReference
    {
        public string ID;
        public Plane GeometryPlane;
        public RootPartType RootType;//root part type
        /// <summary>
        /// Marked optional so that serialized data without this field still loads, leaving the
        /// field at its default.
        /// </summary>
        [System.Runtime.Serialization.OptionalField(VersionAdded = 2)]
        public string LinkInstanceID;// instance ID 
		
		[System.Runtime.Serialization.OptionalField(VersionAdded = 3)]
        public double CalRTOrLT;
		
        /// <summary>
        /// True when ID is null or RootType is UserDefined; a plane with an id and any other root
        /// type is not user defined.
        /// </summary>
        public bool IsUserDefinedPlane()
        {
            if (ID != null && RootType != RootPartType.UserDefined)
            {
                return false;
            }
            return true;
        }

        public Point3D GetOrginalPt()
        {
            return GeometryPlane.OrginalPt;
        }

        /// <summary>
        /// Writes through to the held GeometryPlane, so every holder of that same Plane instance
        /// sees the new origin.
        /// </summary>
        public void SetOrginalPt(Point3D pt)
        {
            GeometryPlane.OrginalPt = pt;
        }

        public Vector3D GetNormal()
        {
            return GeometryPlane.Normal;
        }

        public void SetNormal(Vector3D vec)
        {
            GeometryPlane.Normal = vec;
        }
    }
}
