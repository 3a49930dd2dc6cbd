using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Architecture;
using Autodesk.Revit.DB.Mechanical;
using MagiQpdSrv;
using Welvidor.BelviLix.Common.Product;
using Welvidor.RevitAPI.Element;
using Welvidor.RevitCommonUtils;
using System;
using System.Linq;

namespace Welvidor.BelviLix.Common.Element
{
    using BIC = BuiltInCategory;
    using BIP = BuiltInParameter;
    using Parameter = Autodesk.Revit.DB.Parameter;

    /// <summary>
    /// Class representing BelviLix element objects
    /// </summary>
    public class ElementBase : IElementBased, IGeometrySolidVolume
    {
        /// <summary>
        /// Construct an instance of ElementBase class
        /// </summary>
        /// <param name="elem">Underlying Revit document element </param>
        public ElementBase(Autodesk.Revit.DB.Element elem)
        {
            // The element's Document is read next, so a null element is rejected before that
            // dereference.
            if (elem == null)
            {
                throw new ArgumentNullException(nameof(elem));
            }
            var doc = elem.Document;
            // Both fields must be set together; an element without a document cannot be wrapped.
            if (doc == null)
            {
                throw new ArgumentException("Element Document is null");
            }

            element = elem;
            OwnerDocument = doc;
        }
        /// <summary>
        /// Construct an instance of ElementBase class
        /// If element cannot be fetched from document then the created instance holds an invalid element.
        /// Nevertheless it is recommended to check if the underlying element is valid or not before calling methods denoted to a valid element party.
        /// </summary>
        /// <param name="doc">Owner document of the element</param>
        /// <param name="eId">Revit element id of element</param>
        public ElementBase(Document doc, ElementId eId)
        {
            if (doc == null)
            {
                throw new ArgumentNullException(nameof(doc));
            }
            if (eId == null)
            {
                throw new ArgumentNullException(nameof(eId));
            }

            // A missing id leaves element null and OwnerDocument unset instead of throwing;
            // callers must check validity before using other members.
            element = doc.FetchElement<Autodesk.Revit.DB.Element>(eId);
            if (element == null || !element.IsValidObject)
            {
                // element with given id does not exist
                return;
            }
            OwnerDocument = element.Document;
        }

        /// <summary>
        /// Construct an instance form the derived classes. 
        /// </summary>
        protected ElementBase()
        { }

        /// <summary>
        /// ElementId of Category of element as a Revit Builtin Category type and asn int
        /// </summary>
        public int Category32 => ElemId.ConvertTo32(Category64);

        /// <summary>
        /// ElementId of Category of element as a Revit Builtin Category type and asn int
        /// </summary>
        public Int64 Category64
        {
            get
            {
                // Cached after the first read, so a category change on the element is not seen by
                // this instance.
                if (categoryId == null)
                {
                    categoryId = element?.Category?.Id.GetValueOrNull();
                    if (categoryId == null)
                    {
                        // -1 marks "no category" so the lookup is not repeated on every read;
                        // IsMEP then matches no category.
                        categoryId = -1;
                    }
                }
                return categoryId.Value;
            }
        }

        /// <summary>
        /// Returns the part type qpd if part class id exist.
        /// </summary>
        /// <returns>Part class id as int if exists, otherwise 0, or -1 if no type parameters are available.</returns>
        public int PartTypeQpd
        {
            get
            {
                // -1 is the "not yet read" marker; without type parameters it stays -1 and is
                // returned as -1.
                if (typeQpd == (partClassId)(-1) && TypeParameters != null)
                {
                    int partType = 0;
                    if (TypeParameters.tryGetValue2(CParamId.AI_partClassID, ref partType))
                    {
                        typeQpd = (partClassId)partType;
                    }
                    else
                    {
                        // A type with no part class parameter falls back to this class rather than
                        // staying -1, so the lookup runs only once.
                        typeQpd = partClassId.PARTCLASS_ID_esitys_osa;
                    }
                }
                return (int)typeQpd;
            }
        }

        /// <summary>
        /// Underlying Revit element, or null if element is no longer valid
        /// </summary>
        public Autodesk.Revit.DB.Element ApiElement
        {
            get { return element; }
            protected set { element = value; }
        }
        /// <summary>
        /// Document where the underlying API element resides in
        /// </summary>
        public Document OwnerDocument { get; protected set; }
        /// <summary>
        /// Revit element id of underlying Revit element, or invalid id if element is no longer valid
        /// </summary>
        public ElementId ElemID
        {
            get
            {
                // An element that was never fetched is null and yields the invalid id.
                if (element == null || !element.IsValidObject)
                {
                    return ElementId.InvalidElementId;
                }

                return element.Id;
            }
        }
        /// <summary>
        /// 32bit system independent element id value
        /// </summary>
        public int Id32
        {
            get
            {
                // ElemID never returns null from the shown getter, so the 0 fallback is not
                // reached through it.
                if (ElemID != null)
                {
                    return ElemId.GetValue32(ElemID);
                }
                return 0;
            }
        }
        /// <summary>
        /// 64 bit portable element id value
        /// </summary>
        public long Id64
        {
            get
            {
                if (ElemID != null)
                {
                    return ElemId.GetValue(ElemID);
                }
                return 0;
            }
        }
        /// <summary>
        /// Underlying Revit element type, or null if there is no valid element type associated with this element
        /// </summary>
        public Autodesk.Revit.DB.Element TypeElement
        {
            get
            {
                // BUDHT981: Changed because of Revit 2023.
                // element.GetTypeId() returns invalid ElementId if the type of the element is invalid.
                // element.Document.GetElement() returns null if id is invalid.

                ElementId typeId = element.GetTypeId();

                // An invalid id is not null, so it passes here; GetElement then returns null for
                // it.
                if (typeId == null)
                    return null;

                Document doc = ApiElement?.Document;
                return doc?.GetElement(typeId);
            }
        }

        /// <summary>
        /// true if modifying element is permitted, false if it is forbidden.
        /// </summary>
        public bool PermissionToEdit
        {
            get
            {
                return PermissionToEditElement(element.Document, ElemID);
            }
        }
        /// <summary>
        /// Collection of element instance level parameters 
        /// </summary>
        public CElementParameters Parameters
        {
            get
            {
                if (parameters == null)
                {
                    parameters = new CElementParameters(element);
                }
                return parameters;
            }
            protected set { parameters = value; }
        }
        /// <summary>
        /// Collection of element type level parameters 
        /// </summary>
        public CElementParameters TypeParameters
        {
            get
            {
                if (typeParameters == null)
                {
                    // Without a type, type lookups fall back to the instance parameters, so
                    // GetParameter can query the same collection twice.
                    typeParameters = (TypeElement != null)
                        ? new CElementParameters(TypeElement)
                        : Parameters;
                }
                return typeParameters;
            }
            protected set { typeParameters = value; }
        }

        /// <summary>
        /// true if the underlying Revit element belongs to the MEP disciplines
        /// </summary>
        public bool IsMEP
        {
            get
            {
                // Category64 returns -1 when there is no category, which matches none of these
                // categories and yields false.
                var bic = ((BIC)Category64);
                return
                    bic == BIC.OST_PipeCurves || bic == BIC.OST_FlexPipeCurves ||
                    bic == BIC.OST_DuctCurves || bic == BIC.OST_FlexDuctCurves ||
                    bic == BIC.OST_CableTray || bic == BIC.OST_Conduit ||
                    bic == BIC.OST_Wire ||
                    bic == BIC.OST_DuctInsulations || bic == BIC.OST_PipeInsulations ||
                    bic == BIC.OST_DuctFitting || bic == BIC.OST_PipeFitting ||
                    bic == BIC.OST_CableTrayFitting || bic == BIC.OST_ConduitFitting ||
                    bic == BIC.OST_DuctAccessory || bic == BIC.OST_PipeAccessory ||
                    bic == BIC.OST_DuctTerminal || bic == BIC.OST_PlumbingFixtures ||
                    bic == BIC.OST_Sprinklers || bic == BIC.OST_MechanicalEquipment ||
                    bic == BIC.OST_LightingFixtures || bic == BIC.OST_LightingDevices ||
                    bic == BIC.OST_ElectricalFixtures || bic == BIC.OST_ElectricalEquipment ||
                    bic == BIC.OST_TelephoneDevices || bic == BIC.OST_CommunicationDevices ||
                    bic == BIC.OST_DataDevices || bic == BIC.OST_FireAlarmDevices ||
                    bic == BIC.OST_SecurityDevices || bic == BIC.OST_NurseCallDevices;
            }
        }

        /// <summary>
        /// Get the instance level or linked aware host levelId
        /// </summary>
        public ElementId InstanceLevelId
        {
            get
            {
                if (!ApiElement.IsInstance())
                {
                    return ElementId.InvalidElementId;
                }

                // Elements hosted without a level have an invalid LevelId; the schedule-only level
                // parameter is tried next.
                if (ApiElement.LevelId != ElementId.InvalidElementId)
                {
                    return ApiElement.LevelId;
                }

                Parameter param = ApiElement.get_Parameter(BuiltInParameter.INSTANCE_SCHEDULE_ONLY_LEVEL_PARAM);
                if (param != null)
                {
                    return param.AsElementId();
                }

                return ElementId.InvalidElementId;
            }
        }

        /// <summary>
        /// Type conversion between ElementBase and Revit element
        /// </summary>
        /// <param name="eb">ElementBase to convert from</param>
        /// <returns>Underlying Revit element of the ElementBase or null if ElementBase is null</returns>
        public static explicit operator Autodesk.Revit.DB.Element(ElementBase eb)
        {
            if (eb == null)
            {
                return null;
            }
            return eb.element;
        }

        /// <summary>
        /// Support for "if( ElementBase )" to test if the reference is null or not without going via .ApiElement ==null check.
        /// Note the underlying Revit element could be invalid even if this returns true. As a rule this always returns true :-)
        /// </summary>
        /// <param name="eb">this ElementBase instance</param>
        /// <returns>false if this is null, true in all other cases.</returns>
        public static explicit operator bool(ElementBase eb)
        {
            // True for any non-null reference, even one whose Revit element is invalid or deleted.
            return eb != null;
        }

        /// <summary>
        /// true if modifying element is permitted, false if it is forbidden
        /// Alternative interface for <see cref="DocumentExtension.PermissionToEditElement"/> but with documen and element id avaliable as separate parameters.
        /// </summary>
        /// <param name="doc">Revit Document</param>
        /// <param name="elemId">Revit element ID to test</param>
        /// <returns></returns>
        public static bool PermissionToEditElement(Document doc, ElementId elemId)
        {
            return doc.PermissionToEditElement(elemId);
        }

        /// <summary>
        /// Static method for fetching element CategoryID from element that is compatible with all Revit API versions.
        /// Note since ElementId class was introduced in 2013 version of the API there was no need for static function
        /// in 2012 version API.
        /// </summary>
        /// <param name="elem">Revit Element</param>
        /// <returns>Category Id as an integer</returns>
        public static int CategoryOf32(Autodesk.Revit.DB.Element elem)
        {
            return elem.CategoryOf32();
        }
        /// <summary>
        /// Static method for fetching element CategoryID from element that is compatible with all Revit API versions.
        /// Note since ElementId class was introduced in 2013 version of the API there was no need for static function
        /// in 2012 version API.
        /// </summary>
        /// <param name="elem">Revit Element</param>
        /// <returns>Category Id as an integer</returns>
        public static Int64 CategoryOf64(Autodesk.Revit.DB.Element elem)
        {
            return elem.CategoryOf64();
        }

        /// <summary>
        /// true if element is an instance element
        /// alternative function for Element.IsInstance()
        /// </summary>
        /// <param name="elem">Revit element in question</param>
        /// <returns>true if element is an instance element</returns>
        public static bool IsInstance(Autodesk.Revit.DB.Element elem)
        {
            return elem.IsInstance();
        }

        /// <summary>
        /// ElementBase .Equals override uses the UniqueId to determine if two ElementBase objects are same.
        /// </summary>
        /// <param name="obj">Another ElementBase</param>
        /// <returns>true if elements are same based on underlying Revit element UniqueId</returns>
        public override bool Equals(object obj)
        {
            ElementBase eb = (obj as ElementBase);
            if (eb == null)
            {
                return false;
            }
            // Equality follows UniqueId, so two wrappers of the same element are equal and hash
            // alike; both need a non-null element.
            return element.UniqueId.Equals(eb.element.UniqueId);
        }

        /// <summary>
        /// Calculates hash code from underlying Revit elements UnqiueId
        /// </summary>
        /// <returns>Hash code</returns>
        public override int GetHashCode()
        {
            return element.UniqueId.GetHashCode();
        }

        /// <summary>
        /// Get the element parameter by guid. Will override the instance parameter with the type parameter
        /// if root does not exist or fetched parameter has no value.
        /// </summary>
        /// <param name="guid">guid to search by</param>
        /// <returns>element param or null</returns>
        public CParameter GetParameter(Guid guid)
        {
            CParameter pi = Parameters.parameter(guid);

            // The instance value wins only if it exists and holds a value; otherwise the type
            // value is returned, which may itself be null.
            if (pi != null && pi.paramExists && pi.hasValue)
            {
                return pi;
            }

            return TypeParameters.parameter(guid);
        }

        /// <summary>
        /// Get the element parameter by guid and name. Will override the instance parameter with the type parameter
        /// if root does not exist or fetched parameter has no value.
        /// </summary>
        /// <param name="guid">guid to search by</param>
        /// <param name="name">name to search by</param>
        /// <returns>element param or null</returns>
        public CParameter GetParameter(Guid guid, string name)
        {
            CParameter pi = Parameters.parameter(guid, name);

            if (pi != null && pi.paramExists && pi.hasValue)
            {
                return pi;
            }

            return TypeParameters.parameter(guid, name);
        }
        /// <summary>
        /// Virtual function for calculating the volume of the part. If volume is not available then 0 is returned.
        /// This will be overridden by BelviLix aware part elements that have volume
        /// </summary>
        /// <returns>Total volume of the part in mm3</returns>
        public virtual long TotalSolidVolumeCMM()
        {
            return 0; // we dont do this calculation at the elementBase base class level, only on the derived BelviLix class level..
        }

        /// <summary>
        /// Reset the cached parameters
        /// </summary>
        public void ResetParameters()
        {
            if (parameters != null)
            {
                // The collections are disposed before being dropped so the getters rebuild them
                // from the element on next access.
                parameters.Dispose();
                parameters = null;
            }
            if (typeParameters != null)
            {
                typeParameters.Dispose();
                // When there is no type, typeParameters is the same object as parameters, so the
                // same collection is disposed twice.
                typeParameters = null;
            }
        }

        #region private
        Autodesk.Revit.DB.Element element;
        private long? categoryId = null;
        CElementParameters parameters;
        CElementParameters typeParameters;
        partClassId typeQpd = (partClassId)(-1); // -1 is used as empty class id
        #endregion
    }
}
