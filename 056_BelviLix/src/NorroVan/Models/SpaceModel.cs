/*
 * Models an MEP space from the host or from a linked model, capturing name, number, level, area,
 * location point and first boundary loop at load time. SetValue fills these from Revit room
 * parameters, or from IFC-named parameters when the link file path ends in '.ifc.rvt'.
 * SetOtherData must set that flag before it calls SetValue, and it then maps the point into host
 * coordinates. Number changes go through an optional uniqueness callback supplied from outside.
 * Matching against another model tries the generated Id, then the element id, then boundary
 * geometry after each side's link transform.
 */
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Mechanical;
using BelviLix.Plugins.Features1.UI.Models;
using NorroVan.Utils;
using SelvaLin;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Linq;

namespace NorroVan.Models
{
    [LinkInstanceClass(Catecgory = BuiltInCategory.OST_MEPSpaces, Title = "Inherit Spaces", GridTitle = "Select linked information", StyleName = "SpacesFromLinkedModelStyle")]
    public class SpaceModel : BaseData
    {
        /// <summary>
        /// ID
        /// </summary>
        public string Id { get; set; }

        private string _number;

        /// <summary>
        /// Checks whether a number is unique
        /// </summary>
        public Func<SpaceModel, string, bool> CheckUniqueNumberFunc;

        /// <summary>
        /// Element
        /// </summary>
        public Element Element { get; set; }

        /// <summary>
        /// Number
        /// </summary>
        public string Number
        {
            get { return _number; }
            set
            {
                // Null, empty and unchanged values are ignored, so this setter can never clear the
                // number. When a callback is set and rejects the value, the old number is kept
                // without notice.
                if (string.IsNullOrEmpty(value) || _number == value)
                    return;

                if (CheckUniqueNumberFunc != null && !CheckUniqueNumberFunc.Invoke(this, value))
                    return;

                _number = value;
                OnPropertyChanged();

                // After a successful change the callback runs again with a fixed string, and its
                // result is ignored; any effect comes only from what the callback itself does.
                CheckUniqueNumberFunc?.Invoke(this, "yyyyyy");
            }
        }

        /// <summary>
        /// Full name
        /// </summary>
        public string FullName => $"{Name} {Number}";

        /// <summary>
        /// Current Ful lName
        /// </summary>
        public string CurrentFullName
        {
            get
            {

                // A deleted element yields an empty string instead of having its parameters read.
                if (!Element.IsValidObject)
                    return "";

                var name = Element.GetParameterString(BuiltInParameter.ROOM_NAME);
                var number = Element.GetParameterString(BuiltInParameter.ROOM_NUMBER);
                return $"{name} {number}";
            }
        }

        /// <summary>
        /// Level
        /// </summary>
        public Level SelectedLevel { get; set; }

        /// <summary>
        /// Current Level
        /// </summary>
        public Level CurrentLevel { get; set; }

        /// <summary>
        /// Current Phase
        /// </summary>
        [JsonIgnore]
        public Phase CurrentPhase { get; set; }

        /// <summary>
        /// Point
        /// </summary>
        public XYZ Point { get; set; }

        /// <summary>
        /// Area
        /// </summary>
        public double Area { get; set; }

        /// <summary>
        /// Transform
        /// </summary>
        [JsonIgnore]
        public Transform Transform => LinkInstance?.GetTransform();

        [JsonIgnore]
        public List<Curve> BoundaryCurves { get; set; }

        /// <summary>
        /// LinkDoc
        /// </summary>
        [JsonIgnore]
        public Document LinkDoc => LinkInstance?.GetLinkDocument();

        /// <summary>
        /// Is current
        /// </summary>
        public bool IsCurrent { get; set; }

        /// <summary>
        /// Is newly created
        /// </summary>
        public bool IsNewlyAdded { get; set; }

        private bool m_IsDeleted;

        /// <summary>
        /// Is deleted
        /// </summary>
        public bool IsDeleted
        {
            get => m_IsDeleted;
            set
            {
                m_IsDeleted = value;
                OnPropertyChanged();
            }
        }

        public bool IsEdited
        {
            get
            {
                if (!Element.IsValidObject)
                    return false;

                // Both sides use the 'Name Number' format. For example, a stored 'Office 101'
                // against a live 'Office 102' counts as edited. A deleted element is reported as
                // not edited.
                return FullName != CurrentFullName;
            }
        }

        /// <summary>
        /// Is enabled on UI
        /// </summary>
        private bool m_isEnabled;
        /// <summary>
        /// Notifying copy of the base IsEnable, set alongside it in SetValue.
        /// </summary>
        public bool IsEnabled
        {
            get => m_isEnabled;
            set
            {
                m_isEnabled = value;
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// Is linked model is Ifc model
        /// </summary>
        public bool IsFromIfcModel { get; private set; }

        /// <summary>
        /// LinkIntance of element
        /// </summary>
        [JsonIgnore]
        public RevitLinkInstance LinkInstance { get; set; }

        /// <summary>
        /// Limit offset
        /// </summary>
        public double LimitOffset { get; set; }

        /// <summary>
        /// Base offset
        /// </summary>
        public double BaseOffset { get; set; }

        /// <summary>
        /// Upper level
        /// </summary>
        public Level UpperLimit { get; set; }

        public SpaceModel() : base()
        {
        }

        public SpaceModel(Element elem)
        {
            // CheckUniqueNumberFunc cannot be set yet at this point, so the initial number skips
            // the uniqueness check.
            SetValue(elem);
        }

        /// <summary>
        /// Set LinkInstance and offset
        /// </summary>
        /// <param name="linkInstance"></param>
        public override void SetOtherData(RevitLinkInstance linkInstance, Element elem)
        {
            var linkDoc = linkInstance.GetLinkDocument();

            // The flag has to be set before SetValue, which reads it to choose its parameter
            // source. The path test ignores letter case.
            if (linkDoc.PathName.ToLower().EndsWith(".ifc.rvt"))
            {
                IsFromIfcModel = true;
            }

            SetValue(elem);

            IsCurrent = false;
            LinkInstance = linkInstance;
            // After SetValue the point is still in link coordinates. Transform only exists once
            // LinkInstance is assigned above, so this order matters. Boundary curves stay in link
            // coordinates, and the comparison methods apply the transform later.
            if (Point != null)
            {
                Point = Transform.OfPoint(Point);
            }
            // The offsets and upper level are read from room parameters for IFC and non-IFC links
            // alike.
            BaseOffset = elem.GetParameterDouble(BuiltInParameter.ROOM_LOWER_OFFSET);
            LimitOffset = elem.GetParameterDouble(BuiltInParameter.ROOM_UPPER_OFFSET);
            UpperLimit = elem.GetParameterElement<Level>(BuiltInParameter.ROOM_UPPER_LEVEL);
        }

        private void SetValue(Element elem)
        {
            // Each call creates a fresh GUID, so Id identifies this model object, not the Revit
            // element.
            this.Id = Guid.NewGuid().ToString();
            Element = elem;

            if (!IsFromIfcModel)
            {
                Name = elem.GetParameterString(BuiltInParameter.ROOM_NAME);
                // A missing number becomes an empty string. The setter ignores it, so Number keeps
                // its previous value, which is null on a new model.
                Number = elem.GetParameterString(BuiltInParameter.ROOM_NUMBER) ?? "";
                SelectedLevel = elem.GetParameterElement<Level>(BuiltInParameter.ROOM_LEVEL_ID);
                // The area is passed through FormApiSquareMeters and rounded to 3 decimal places.
                Area = Math.Round(elem.GetParameterDouble(BuiltInParameter.ROOM_AREA).FormApiSquareMeters(), 3);
                CurrentLevel = elem.GetParameterElement<Level>(BuiltInParameter.ROOM_LEVEL_ID);
                CurrentPhase = elem.GetParameterElement<Phase>(BuiltInParameter.ROOM_PHASE);
            }
            else
            {
                // IFC spaces take their name and number from the named IFC parameters. Level, area
                // and phase stay unset, and a null number is ignored by the setter.
                Name = elem.LookupParameter("LongNameOverride")?.AsString();
                Number = elem.LookupParameter("IfcName")?.AsString();
            }

            Point = elem.GetLocationPoint();
            // This has to follow the Element assignment, because GetBoundaryCurvess reads Element.
            BoundaryCurves = GetBoundaryCurvess();

            // Pinned spaces start disabled; IsEnabled and DefaultEnable copy that starting state.
            IsEnable = !elem.Pinned;
            IsEnabled = IsEnable;
            DefaultEnable = IsEnable;
        }

        /// <summary>
        /// Get boundary curves
        /// </summary>
        /// <returns></returns>
        private List<Curve> GetBoundaryCurvess()
        {
            if (Element is SpatialElement spatial)
            {
                // Only the first loop returned by Revit is kept, and any further loops are
                // dropped. Non-spatial elements, or elements with no loop, give null rather than
                // an empty list.
                var roomBoundaryArraies = spatial.GetBoundarySegments(new SpatialElementBoundaryOptions { });
                var boundaries = roomBoundaryArraies?.FirstOrDefault();
                if (boundaries == null)
                {
                    return null;
                }
                return boundaries.Select(t => t.GetCurve()).ToList();
            }
            return null;
        }

        #region External

        /// <summary>
        /// Compare same boundary
        /// </summary>
        /// <param name="spaceModel"></param>
        /// <returns></returns>
        public bool IsSameBoundary(SpaceModel spaceModel)
        {
            if (spaceModel?.BoundaryCurves?.Count > 0)
            {
                if (BoundaryCurves?.Count > 0 && BoundaryCurves.Count == BoundaryCurves.Count)
                {
                    // The other model's transform is passed on so that its curves are mapped into
                    // host coordinates, just as this model's curves are.
                    var result = IsSameBoundary(spaceModel.BoundaryCurves, spaceModel.Transform);
                    return result;
                }
            }

            return false;
        }

        /// <summary>
        /// Check same boundary
        /// </summary>
        /// <param name="curves"></param>
        /// <param name="transform"></param>
        /// <returns></returns>
        public bool IsSameBoundary(List<Curve> curves, Transform transform = null)
        {
            // Each incoming curve must find a stored curve with the same runtime type, a length
            // within 1e-05, both end points matching in either order, and, for arcs, the same
            // center and normal. Incoming curves are mapped by the given transform and stored
            // curves by this model's Transform. Null or empty input, or a different count, returns
            // false. Stored curves are not paired off, so one stored curve may satisfy several
            // incoming ones.
            if (curves?.Count > 0)
            {
                if (BoundaryCurves?.Count > 0 && curves.Count == BoundaryCurves.Count)
                {
                    foreach (var curve in curves)
                    {
                        var matched = false;
                        foreach (var boundaryCurve in BoundaryCurves)
                        {
                            if (curve == null || boundaryCurve == null || curve.GetType() != boundaryCurve.GetType())
                            {
                                continue;
                            }

                            // Lengths are compared untransformed, in Revit internal units.
                            if (Math.Abs(curve.Length - boundaryCurve.Length) >= 1e-05) continue;

                            // Counts how many of the incoming curve's two ends coincide with
                            // either end of the stored curve, so reversed curves still match; A→B
                            // against B→A gives 2.
                            var isSamePoint = 0;
                            for (int i = 0; i < 2; i++)
                            {
                                for (int j = 0; j < 2; j++)
                                {
                                    XYZ p1 = TransformXyz(curve.GetEndPoint(i), transform);
                                    XYZ p2 = TransformXyz(boundaryCurve.GetEndPoint(j), this.Transform);
                                    if (p1.IsEqualEx(p2))
                                    {
                                        isSamePoint++;
                                        break;
                                    }
                                }
                            }

                            if (isSamePoint != 2) continue;

                            // Arcs with equal ends and length can bulge different ways, so center
                            // and normal are compared too. arc2 is non-null because the runtime
                            // types were checked equal above.
                            if (curve is Arc arc1)
                            {
                                var arc2 = boundaryCurve as Arc;
                                var centerOfArcEquat = TransformXyz(arc1.Center, transform).IsEqualEx(TransformXyz(arc2.Center, this.Transform));
                                // Normals go through OfVector, so only rotation is applied and
                                // translation is not.
                                var normalOfArcEquat = (transform != null ? transform.OfVector(arc1.Normal) : arc1.Normal).IsEqualEx(this.Transform != null ? this.Transform.OfVector(arc2.Normal) : arc2.Normal);
                                if (!(centerOfArcEquat && normalOfArcEquat)) continue;
                                matched = true;
                                break;
                            }
                            matched = true;
                            break;
                        }
                        if (!matched)
                            return false;
                    }

                    return true;
                }
            }
            return false;
        }

        private XYZ TransformXyz(XYZ xyz, Transform transform)
        {
            // A null transform means the coordinates are already in host space, and the point is
            // returned unchanged.
            if(transform != null)
            {
                return transform.OfPoint(xyz);
            }
            return xyz;
        }

        /// <summary>
        /// Is same to other spaceModel
        /// </summary>
        /// <param name="sm"></param>
        /// <returns></returns>
        public bool IsSame(SpaceModel sm)
        {
            if (sm == null)
                return false;

            // Checks run from cheapest to dearest: same generated Id, then the same element id
            // while both elements are valid, then identical boundary geometry.
            if (this.Id == sm.Id)
            {
                return true;
            }
            
            // ElementId comparison does not look at the document, so a host element and a linked
            // element with equal id values also count as the same.
            if(sm.Element.IsValidObject && this.Element.IsValidObject && sm.Element.Id == this.Element.Id)
            {
                return true;
            }
            
            if (IsSameBoundary(sm))
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Check same space
        /// </summary>
        /// <param name="space"></param>
        /// <returns></returns>
        public bool IsSameSpace(Space space)
        {
            if (space == null) return false;

            // A space judged to come from an IFC link is never matched. Otherwise the given
            // space's first boundary loop is compared with no transform on its curves, meaning it
            // is taken to be in host coordinates.
            var fromIfcModel = IsSpaceFromIfcModel();
            if (!fromIfcModel) //Revit model
            {
                var roomBoundaryArraies2 = space.GetBoundarySegments(new SpatialElementBoundaryOptions { });
                var boundaries2 = roomBoundaryArraies2?.FirstOrDefault();
                var listCurve = boundaries2?.Select(boundary => boundary.GetCurve()).ToList();

                return IsSameBoundary(listCurve);
            }

            //Ifc model
            return false;
        }

        public bool IsSpaceFromIfcModel()
        {
            var element = this.Element;
            // Needs an element and the link-level IFC flag. Even then, only a DirectShape counts,
            // and only when its 'IfcExportAs' parameter starts with 'IfcSpace'; the built-in IFC
            // export parameter is used when that one is missing.
            if (element is null || IsFromIfcModel == false) return false;

            if (element is DirectShape ds)
            {
                // type is DirectShape, continue to check the ifc space
                var parameter = element.LookupParameter("IfcExportAs");
                if (parameter is null)
                {
                    parameter = element.get_Parameter(BuiltInParameter.IFC_EXPORT_ELEMENT_AS);
                }
                var parameterValue = parameter?.AsString();

                if (parameterValue != null && parameterValue.StartsWith("IfcSpace"))
                {
                    return true;
                }
            }

            return false;
        }
        #endregion

    }
}
