/*
 * Extension helpers for Revit documents and elements. Invoke runs an action inside a named
 * transaction that uses AdminToolsFailuresPreProcessor. The GetElements family collects elements
 * by class or category, and the parameter accessors read or write built-in parameters, falling
 * back to fixed values when a parameter is absent. The other part of this partial class builds its
 * link and base-point queries on GetElements.
 */
using System.Collections.Generic;
using Autodesk.Revit.DB;
using System.Linq;
using System;

namespace NorroVan.Utils
{
    public static partial class DocumentExtension
    {
        #region Document
        /// <summary>
        /// Returns false only when the action or Commit throws, after calling RollBack. Otherwise
        /// it returns true even if the action rolled back, because the status Commit returns is not
        /// checked. The preprocessor must be set before Start so that it governs this transaction.
        /// </summary>
        public static bool Invoke(this Document doc, System.Action<Transaction> action, string name = "INVOKE")
        {
            using (Transaction transaction = new Transaction(doc, name))
            {
                FailureHandlingOptions failureHandling = transaction.GetFailureHandlingOptions();
                failureHandling.SetFailuresPreprocessor(new AdminToolsFailuresPreProcessor());
                transaction.SetFailureHandlingOptions(failureHandling);
                transaction.Start();
                try
                {
                    action.Invoke(transaction);
                    // The action receives the transaction and may commit or roll it back itself,
                    // so Commit runs only while the transaction is still open.
                    if (transaction.GetStatus() == TransactionStatus.Started)
                    {
                        transaction.Commit();
                    }
                }
                catch (Exception)
                {
                    transaction.RollBack();
                    return false;
                }
            }
            return true;
        }
        #endregion

        #region collect element
        /// <summary>
        /// There is no WhereElementIsNotElementType here, so element types matching T are not
        /// excluded.
        /// </summary>
        public static List<T> GetElements<T>(this Document doc) where T : Element
        {
            FilteredElementCollector collector = new FilteredElementCollector(doc).OfClass(typeof(T));
            return collector.ToElements().OfType<T>().ToList();
        }

        /// <summary>
        /// Only instances in the category are collected. The closing OfType&lt;T&gt; drops anything
        /// that is not a T.
        /// </summary>
        public static List<T> GetElements<T>(this Document doc, BuiltInCategory category, bool isUseClassFilter = false)
        {
            FilteredElementCollector collector = new FilteredElementCollector(doc);
            collector = collector.OfCategory(category).WhereElementIsNotElementType();

            if (isUseClassFilter)
            {
                collector = collector.OfClass(typeof(T));
            }

            return collector.ToElements().OfType<T>().ToList();
        }

        /// <summary>
        /// Unlike the parameterless GetElements, this overload excludes element types.
        /// </summary>
        public static List<T> GetElementsOfClass<T>(this Document doc)
        {
            FilteredElementCollector collector = new FilteredElementCollector(doc);
            collector = collector.OfClass(typeof(T)).WhereElementIsNotElementType();
            return collector.ToElements().OfType<T>().ToList();
        }

        public static Parameter GetParameter(this Element elem, BuiltInParameter param)
        {
            return elem.get_Parameter(param);
        }

        /// <summary>
        /// An empty string means the parameter is missing, but a present parameter can also yield
        /// an empty string.
        /// </summary>
        public static string GetParameterString(this Element elem, BuiltInParameter param)
        {
            Parameter p = elem.GetParameter(param);

            if (p != null)
            {
                return p.AsString();
            }

            return "";
        }

        public static string GetParameterValueString(this Element elem, BuiltInParameter param)
        {
            var p = elem.GetParameter(param);
            if (p != null)
            {
                return p.AsValueString();
            }
            return "";
        }
        /// <summary>
        /// A missing parameter gives 0.0, which cannot be told apart from a real zero. Values are
        /// in Revit internal units.
        /// </summary>
        public static double GetParameterDouble(this Element elem, BuiltInParameter param)
        {
            Parameter p = elem.GetParameter(param);

            if (p != null)
            {
                return p.AsDouble();
            }

            return 0.0;
        }

        /// <summary>
        /// Does nothing when the parameter is missing or read-only. Set only takes effect inside an
        /// open transaction.
        /// </summary>
        public static void SetParameterDouble(this Element elem, BuiltInParameter param, double dValue)
        {
            Parameter p = elem.GetParameter(param);

            if (p != null && !p.IsReadOnly)
            {
                p.Set(dValue);
            }
        }

        /// <summary>
        /// A missing parameter gives -1, so a stored -1 looks the same as absence.
        /// </summary>
        public static int GetParameterInt(this Element elem, BuiltInParameter param)
        {
            Parameter p = elem.GetParameter(param);

            if (p != null)
            {
                return p.AsInteger();
            }

            return -1;
        }

        public static void SetParameterInt(this Element elem, BuiltInParameter param, int iValue)
        {
            Parameter p = elem.GetParameter(param);

            if (p != null && !p.IsReadOnly)
            {
                p.Set(iValue);
            }
        }

        /// <summary>
        /// Returns null when the element is null, or when the parameter is missing or does not
        /// store an ElementId. It also returns null when the id resolves to an element that is not
        /// a T.
        /// </summary>
        public static T GetParameterElement<T>(this Element elem, BuiltInParameter param) where T : Element
        {
            ElementId elemId = GetParameterElementId(elem, param);

            if (elemId == null)
            {
                return null;
            }

            return elem.Document.GetElement(elemId) as T;
        }

        public static ElementId GetParameterElementId(this Element elem, BuiltInParameter param)
        {
            if (elem == null)
            {
                return null;
            }

            Parameter p = elem.GetParameter(param);

            if (p != null && p.StorageType == StorageType.ElementId)
            {
                return p.AsElementId();
            }

            return null;
        }

        /// <summary>
        /// Sets only the first parameter whose id value equals 142459. When no parameter matches,
        /// nothing is written.
        /// </summary>
        public static void SetSubDiscipline(this ViewPlan viewPlan, string subDiscipline)
        {
            foreach (Parameter p in viewPlan.Parameters)
            {
                if (142459 == Welvidor.RevitAPI.Element.ElemId.GetValue(p.Id))
                {
                    p.Set(subDiscipline);
                    break;
                }
            }
        }

        /// <summary>
        /// There is no break here, so the last matching parameter wins. The result stays empty when
        /// none matches.
        /// </summary>
        public static string GetSubDiscipline(this ViewPlan viewPlan)
        {
            string subDiscipline = string.Empty;

            foreach (Parameter p in viewPlan.Parameters)
            {
                if (142459 == Welvidor.RevitAPI.Element.ElemId.GetValue(p.Id))
                {
                    subDiscipline = p.AsString();
                }
            }

            return subDiscipline;
        }

        /// <summary>
        /// A null on either side counts as unequal, even when both are null. Points 0.00005 apart
        /// compare equal.
        /// </summary>
        public static bool IsEqualEx(this XYZ xyz1, XYZ xyz2)
        {
            if (xyz1 == null || xyz2 == null)
            {
                return false;
            }

            return xyz1.DistanceTo(xyz2) < 0.0001;
        }

        /// <summary>
        /// The comparison is strict, so 1.0 and 1.00009 are equal while values 0.0001 apart or more
        /// are not.
        /// </summary>
        public static bool IsEqualEx(this double value1, double value2)
        {
            return Math.Abs(value1 - value2) < 0.0001;
        }
        #endregion
    }
}
