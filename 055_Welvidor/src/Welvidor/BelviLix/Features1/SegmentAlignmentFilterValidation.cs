/*
 * Element validations for picking segments. Each accepts an element only if its category is pipe,
 * duct, conduit or cable tray, its runtime type is exactly the matching Revit class with that kind
 * enabled, and the curve wrapper reports it as horizontal. The two classes run the same checks.
 * SegmentAdjustmentInterface uses the ReferencePlane variant to filter the reference pick, and the
 * enabled kinds are fixed at construction.
 */
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Electrical;
using Autodesk.Revit.DB.ExtensibleStorage;
using Autodesk.Revit.DB.Mechanical;
using Autodesk.Revit.DB.Plumbing;
using Welvidor.BelviLix.Common.Element;
using Welvidor.BelviLix.Modify;
using Welvidor.RevitAPI.Element;
using System;

namespace Welvidor.BelviLix.Features1
{
    /// <summary>
    /// Validation accepting horizontal segments of the checked kinds.
    /// </summary>
    public sealed class SegmentAlignmentFilterValidation : IElementValidation
    {
        /// <summary>
        /// Enabled segment kinds, set once by the constructor and never changed afterwards.
        /// </summary>
        Boolean _isCheckDucts;
        Boolean _isCheckPipes; // Except pipe fitting
        Boolean _isCheckCableTrays;
        Boolean _isCheckConduits;

        /// <summary>
        /// Constructor of SegmentAlignmentFilterValidation class.
        /// </summary>
        public SegmentAlignmentFilterValidation(bool isCheckDucts, bool isCheckPipes, bool isCheckCableTrays, bool isCheckConduits)
        {
            _isCheckDucts = isCheckDucts;
            _isCheckPipes = isCheckPipes;
            _isCheckCableTrays = isCheckCableTrays;
            _isCheckConduits = isCheckConduits;
        }

        /// <summary>
        ///  Check whether the element is valid or not
        /// </summary>
        public Boolean IsValid(Element element)
        {
            // Category can be null, so it is checked before its id is read.
            if (element.Category == null)
            {
                return false;
            }

            // The category check comes first, then the exact type and its flag. Each kind needs
            // all three: its category, its class and its enabled flag.
            if (element.Category.Id.GetCategoryValue() == BuiltInCategory.OST_PipeCurves ||
                element.Category.Id.GetCategoryValue() == BuiltInCategory.OST_DuctCurves ||
                element.Category.Id.GetCategoryValue() == BuiltInCategory.OST_Conduit ||
                element.Category.Id.GetCategoryValue() == BuiltInCategory.OST_CableTray)
            {
                // GetType() equality rejects subclasses, and an element in a listed category whose
                // type is none of the four classes is rejected.
                if (((element.GetType() == typeof(Pipe)) && _isCheckPipes)
                    || ((element.GetType() == typeof(Duct)) && _isCheckDucts)
                    || ((element.GetType() == typeof(Conduit)) && _isCheckConduits)
                    || ((element.GetType() == typeof(CableTray)) && _isCheckCableTrays))
                {
                    CRevCurveElement curve = new CRevCurveElement(element);
                    
                    // Sloped or vertical segments fail here, so true is returned only for
                    // horizontal ones.
                    if (curve.isHorizontal())
                    {
                        return true;
                    }
                }

            }

            return false;
        }

    }


    /// <summary>
    /// Validation accepting horizontal reference segments of the checked kinds.
    /// </summary>
    public sealed class SegmentAlignmentReferencePlaneFilterValidation : IElementValidation
    {
        /// <summary>
        /// Enabled kinds, as in SegmentAlignmentFilterValidation, set once by the constructor.
        /// </summary>
        Boolean _isCheckDucts;
        Boolean _isCheckPipes; // Except pipe fitting
        Boolean _isCheckCableTrays;
        Boolean _isCheckConduits;

        /// <summary>
        /// Constructor of SegmentAlignmentReferencePlaneFilterValidation class.
        /// </summary>
        public SegmentAlignmentReferencePlaneFilterValidation(bool isCheckDucts, bool isCheckPipes, bool isCheckCableTrays, bool isCheckConduits)
        {
            _isCheckDucts = isCheckDucts;
            _isCheckPipes = isCheckPipes;
            _isCheckCableTrays = isCheckCableTrays;
            _isCheckConduits = isCheckConduits;
        }

        /// <summary>
        ///  Check whether the element is valid or not
        /// </summary>
        public Boolean IsValid(Element element)
        {
            if (element.Category == null)
            {
                return false;
            }

            // Same steps as SegmentAlignmentFilterValidation.IsValid: null category, then
            // category, exact type with its flag, and horizontality.
            if (element.Category.Id.GetCategoryValue() == BuiltInCategory.OST_PipeCurves ||
                element.Category.Id.GetCategoryValue() == BuiltInCategory.OST_DuctCurves ||
                element.Category.Id.GetCategoryValue() == BuiltInCategory.OST_Conduit ||
                element.Category.Id.GetCategoryValue() == BuiltInCategory.OST_CableTray)
            {
                if (((element.GetType() == typeof(Pipe)) && _isCheckPipes)
                    || ((element.GetType() == typeof(Duct)) && _isCheckDucts)
                    || ((element.GetType() == typeof(Conduit)) && _isCheckConduits)
                    || ((element.GetType() == typeof(CableTray)) && _isCheckCableTrays))
                {
                    CRevCurveElement curve = new CRevCurveElement(element);

                    if (curve.isHorizontal())
                    {
                        return true;
                    }
                }

            }

            return false;
        }
    }
}
