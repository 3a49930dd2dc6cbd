using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Structure;
using BrabeRex;
using Welvidor.RevitAPI.Element;

namespace DrareRex
{
    partial class RevitSHCreate
    {
        /// <summary>
        /// Places the support's family type (already loaded into the model) at its placement,
        /// turned to its axes, with its instance parameters, its relations to the services and to
        /// the structure, and (with bstore) its data kept on the instance, its type and family, and in the database.
        /// sh.InstanceID becomes the new instance's unique id. False when the type is not loaded.
        /// </summary>
        public bool createInstance(SHInstance sh, List<MEPModelData> meps, bool bstore)
        {
            FamilySymbol symbol = null;
            if (!isLoadedFamilySymbol(m_document, sh.GetFamilyName(), sh.GetFamilySymbolName(), ref symbol))
                return false;
            if (!symbol.IsActive)
                symbol.Activate();
            Placement placement = sh.InstancePlacement;
            Point3D location = ConvertUtility.ConvertInchValue(placement.Location);
            Vector3D axisX = placement.AxisX, axisY = placement.AxisY;
            XYZ point = ConvertUtility.ConvertXYZ(ref location);
            FamilyInstance instance = m_document.Create.NewFamilyInstance(point, symbol, StructuralType.NonStructural);
            if (!axisX.isZero() && !axisY.isZero())
                transformSH(instance, point, ConvertUtility.ConvertXYZ(ref axisX), ConvertUtility.ConvertXYZ(ref axisY));
            sh.InstanceID = instance.UniqueId;
            setInstanceParameters(instance, sh);
            createSHAllRelation(sh, meps ?? new List<MEPModelData>());
            if (bstore)
            {
                RevitSchemaUtility.storeDataInSHInstance(instance, sh.InstanceData);
                // the type and its family keep their data too: a pick of the support reads it back from them
                RevitSchemaUtility.storeDataInSHFamilySymbol(symbol, sh.SymbolData);
                RevitSchemaUtility.storeDataInSHFamily(symbol.Family, sh.FamilyData);
                SHInstanceDB.GetDB().AddSHInstance(m_document.GetHashCode(), instance.Id.GetValue(), sh.InstanceID, sh);
            }
            return true;
        }

        /// <summary>The instance's number parameters from the support data (mm to feet).</summary>
        public static void setInstanceParameters(FamilyInstance instance, SHInstance sh)
        {
            foreach (var kv in sh.InstanceData.InstanceParameters ?? new Dictionary<string, double>())
                SetDouble(instance.LookupParameter(kv.Key), kv.Value);
        }

        /// <summary>The type's number parameters from the symbol data (mm to feet).</summary>
        public static void setSymbolParameters(FamilySymbol symbol, SHSymbolProperty symbolData)
        {
            if (symbol == null || symbolData?.TypeParameters == null)
                return;
            foreach (var kv in symbolData.TypeParameters)
                SetDouble(symbol.LookupParameter(kv.Key), kv.Value);
        }

        private static void SetDouble(Parameter p, double mm)
        {
            if (p != null && !p.IsReadOnly && p.StorageType == StorageType.Double)
                p.Set(ConvertUtility.ConvertInchValue(mm));
        }

        /// <summary>Turns the instance so its X and Y axes are axisX and axisY, and moves its origin to point.</summary>
        public static void transformSH(FamilyInstance instance, XYZ point, XYZ axisX, XYZ axisY)
        {
            Document doc = instance.Document;
            Transform current = instance.GetTransform();
            XYZ x = current.BasisX;
            XYZ targetX = axisX.Normalize();
            if (!x.IsAlmostEqualTo(targetX))
            {
                XYZ axis = x.CrossProduct(targetX);
                if (axis.GetLength() < 1e-9)
                    axis = current.BasisZ;
                ElementTransformUtils.RotateElement(doc, instance.Id, Line.CreateBound(current.Origin, current.Origin + axis.Normalize()), x.AngleTo(targetX));
                current = instance.GetTransform();
            }
            XYZ y = current.BasisY;
            XYZ targetY = axisY.Normalize();
            if (!y.IsAlmostEqualTo(targetY))
            {
                double angle = y.AngleOnPlaneTo(targetY, targetX);
                ElementTransformUtils.RotateElement(doc, instance.Id, Line.CreateBound(current.Origin, current.Origin + targetX), angle);
                current = instance.GetTransform();
            }
            if (!current.Origin.IsAlmostEqualTo(point))
                ElementTransformUtils.MoveElement(doc, instance.Id, point - current.Origin);
        }

        /// <summary>One relation to each structure element that a root of the support stands on.</summary>
        public static void createSHRootRelation(SHInstance sh)
        {
            var done = new HashSet<string>();
            foreach (PlaneReference plane in (sh.InstanceData.RootPlanes ?? new Dictionary<string, PlaneReference>()).Values)
            {
                if (plane == null || plane.IsUserDefinedPlane() || string.IsNullOrEmpty(plane.ID) || !done.Add(plane.ID + plane.LinkInstanceID))
                    continue;
                sh.InstanceData.Relationships.Add(new SHRelationshipWithStructure { SHId = sh.InstanceID, StructureModelId = plane.ID, LinkInstanceID = plane.LinkInstanceID });
            }
        }
    }
}
