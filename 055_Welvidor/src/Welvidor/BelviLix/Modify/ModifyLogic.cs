/*
 * Revit MEP helpers. OffSetCrossUtils rounds numbers to multiples and classifies fittings by
 * family part type. CommonLogic checks document paths and view types, finds elements by name,
 * loads family files, and picks family symbols by name or by pipe diameter. The symbol lookups
 * share one chain: FindElementByName locates the family, LoadFamily loads a file only when no
 * family of that name exists, and the chosen symbol is activated before it is returned.
 * GetSymbolByPipeDiameter measures each candidate through GetDiameterBySymbol, which places and
 * then rolls back a temporary instance. These calls therefore need an open transaction in which a
 * sub-transaction can start.
 */
using BelviLix.Plugins.RevitEx;
using Welvidor;
using Welvidor.BelviLix;
using Welvidor.BelviLix.Common.Element;
using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Mechanical;
using Autodesk.Revit.DB.Plumbing;
using Autodesk.Revit.DB.Structure;
using Welvidor.RevitAPI.Element;

namespace Welvidor.BelviLix.Modify
{
    public class OffSetCrossUtils
    {
        /// <summary>
        /// Rounds to a multiple of roundInt, toward positive infinity when bUp is set and toward
        /// negative infinity otherwise. If the fraction plus the remainder is at most 1 in size,
        /// the value comes back only truncated. Example with roundInt 50: 1234.6 gives 1250 with
        /// bUp or 1200 without it, and -1234.6 gives -1200 or -1250. Both 1200.9 and 1201.0 come
        /// back truncated, as 1200 and 1201. roundInt must not be zero, because integer % throws on
        /// zero.
        /// </summary>
        public static int IntRound(double newele, int roundInt, bool bUp)
        {
            int newEle = (int)newele;
            int resultEle = newEle;
            // The fraction and the remainder share the value's sign, so their sum measures how far
            // the value lies beyond the multiple nearer zero.
            if (Math.Abs(newele - newEle + newEle % roundInt) > 1.0)
            {
                // Integer division truncates toward zero, so this is the count of multiples nearer
                // zero, before any step away from it.
                int testEle = newEle/roundInt;
                if (newEle > 0 && bUp)
                {
                    testEle += 1;
                }

                if (newEle < 0 && !bUp)
                {
                    testEle += -1;
                }

                resultEle = testEle*roundInt;
            }

            return resultEle;
        }
        /// <summary>
        /// Returns true only for fittings in the conduit, pipe, duct or cable tray fitting
        /// categories whose family part type parameter equals 13. Null instances and instances
        /// without a category give false.
        /// </summary>
        public static bool IsUnionFitting(FamilyInstance instance)
        {
            if (instance == null)
                return false;
            Category category = instance.Category;
            if (category == null)
                return false;
            BuiltInCategory categoryValue = Welvidor.RevitAPI.Element.ElemId.GetCategoryValue(category.Id);
            if (categoryValue != BuiltInCategory.OST_ConduitFitting && categoryValue != BuiltInCategory.OST_PipeFitting && (categoryValue != BuiltInCategory.OST_DuctFitting && categoryValue != BuiltInCategory.OST_CableTrayFitting))
                return false;
            return instance.Symbol.Family.get_Parameter(BuiltInParameter.FAMILY_CONTENT_PART_TYPE).AsInteger() == 13;
        }

        public static bool IsTapFitting(FamilyInstance intstance)
        {
            if (intstance == null)
                return false;
            Category category = intstance.Category;
            if (category == null)
                return false;
            BuiltInCategory categoryValue = Welvidor.RevitAPI.Element.ElemId.GetCategoryValue(category.Id);
            if (categoryValue != BuiltInCategory.OST_ConduitFitting && categoryValue != BuiltInCategory.OST_PipeFitting && (categoryValue != BuiltInCategory.OST_DuctFitting && categoryValue != BuiltInCategory.OST_CableTrayFitting))
                return false;
            // Part type values 10, 11, 21 and 22 count, after the same category check as
            // IsUnionFitting. Any other value gives false.
            int integer = intstance.Symbol.Family.get_Parameter(BuiltInParameter.FAMILY_CONTENT_PART_TYPE).AsInteger();
            switch (integer)
            {
                case 10:
                case 11:
                case 21:
                case 22:
                    return true;
                default:
                    return false;
            }
        }

    }

    public class CommonLogic
    {
        public static bool IsDocumentValid(string docPathName)
        {
            // The extension test ignores case, so "Model.RVT" passes. An empty path, or any other
            // extension such as .rfa, fails.
            if (!string.IsNullOrEmpty(docPathName) &&
                 (docPathName.EndsWith(".rvt", true, null) ||
                docPathName.EndsWith(".rte", true, null)))
            {
                return true;
            }
            return false;
        }

        [return: MarshalAs(UnmanagedType.U1)]
        public static bool IsCurViewValid(ViewType vType)
        {
            // Only these seven view types pass. Any other, such as an elevation, schedule or
            // sheet, gives false.
            switch (vType)
            {
                case ViewType.FloorPlan:
                case ViewType.ThreeD:
                case ViewType.Section:
                case ViewType.EngineeringPlan:
                case ViewType.AreaPlan:
                case ViewType.CeilingPlan:
                case ViewType.Detail:
                    return true;
                default:
                    return false;
            }
        }

        /// <summary>
        /// Returns twice the radius of the last piping connector on a temporary instance of the
        /// symbol, in Revit internal units. It returns 0 for a null symbol, a sub-transaction that
        /// does not start, or a symbol with no piping connector.
        /// </summary>
        public static double GetDiameterBySymbol(Document doc, FamilySymbol fsSymbol)
        {
            double fradius = 0.0;
            if (null == fsSymbol) return 0.0;

            // The rollback below undoes everything done inside, including the activation and the
            // placed instance, so the document is left unchanged.
            SubTransaction subTran = new SubTransaction(doc);
            if (TransactionStatus.Started == subTran.Start())
            {
                if (!fsSymbol.IsActive)
                {
                    // An inactive symbol cannot be placed, so it is activated and the document
                    // regenerated first.
                    fsSymbol.Activate();
                    doc.Regenerate();
                }
                FamilyInstance fi = doc.Create.NewFamilyInstance(XYZ.Zero, fsSymbol, StructuralType.NonStructural);
                ConnectorSet connectors = fi.MEPModel.ConnectorManager.Connectors;
                foreach (Connector cntr in connectors) //accessing connectors of a test family instance
                {
                    if (Domain.DomainPiping != cntr.Domain)
                    {
                        continue;
                    }

                    // Later piping connectors overwrite earlier ones, and non-piping connectors
                    // are skipped.
                    fradius = cntr.Radius * 2.0;
                }
                subTran.RollBack();
            }

            return fradius;
        }

        public static FamilySymbol LoadAndGetSymbolByRfaFileName(Document doc, string rfaName, string path)
        {
            FamilySymbol fs = null;
            Family family = null;
            string filename = Path.Combine(path, rfaName);

            // rfaName must contain the lowercase ".rfa". The text before it is taken as the family
            // name, so "Tee.rfa" gives "Tee". Without that extension IndexOf returns -1 and
            // Substring throws.
            int nIndex = rfaName.IndexOf(".rfa");
            string strName = rfaName.Substring(0, nIndex);

            // If a family with that name already exists in the document, it is reused and the file
            // is not read.
            if (!LoadFamily(doc, filename, strName, ref family))
            {
                return null;
            }

            IEnumerator<ElementId> eSym = family.GetFamilySymbolIds().GetEnumerator();
            // Only the family's first symbol is used. A family without symbols gives null.
            if (eSym.MoveNext())
            {
                ElementId eleSym = eSym.Current;
                fs = doc.GetElement(eleSym) as FamilySymbol;
            }

            if (null != fs && !fs.IsActive)
            {
                fs.Activate();
                doc.Regenerate();
            }

            return fs;
        }
        
        /// <summary>
        /// Returns the symbol named sSymbolName in family sFamilyName, or the family's first symbol
        /// when no name matches. It returns null when the family is not found. The name comparison
        /// is exact and case-sensitive.
        /// </summary>
        public static FamilySymbol GetSymbolByNameOrDefault(Document doc, string sFamilyName, string sSymbolName)
        {
            FamilySymbol sym = null;
            
            Family fm = FindElementByName(doc, typeof(Family), sFamilyName) as Family;
            if (null == fm)
            {
                return sym;
            }
            IEnumerator<ElementId> eSym = fm.GetFamilySymbolIds().GetEnumerator();
            while (eSym.MoveNext())
            {
                ElementId eleSym = eSym.Current;
                FamilySymbol fs = doc.GetElement(eleSym) as FamilySymbol;
                if (null == sym)
                {
                    sym = fs;
                }
                if (fs.Name == sSymbolName)
                {
                    sym = fs;
                    break;
                }
            }

            if (null != sym && !sym.IsActive)
            {
                sym.Activate();
                doc.Regenerate();
            }
            
            return sym;
        }

        /// <summary>
        /// Picks the symbol whose measured diameter is nearest dDiameter, in the units
        /// GetDiameterBySymbol returns. Near ties within 0.001 go to a symbol larger than
        /// requested. Example: asked for 0.1 with symbols measuring 0.09 then 0.11, both differ by
        /// 0.01. The first wins against MaxValue, and the second replaces it as a tie that is
        /// larger.
        /// </summary>
        public static FamilySymbol GetSymbolByPipeDiameter(Document doc, string sFamilyName, double dDiameter)
        {
            FamilySymbol retSym = null;
            Family fm = FindElementByName(doc, typeof(Family), sFamilyName) as Family;
            if (null == fm)
            {
                return null;
            }
            double tmpDiff = double.MaxValue;
            IEnumerator<ElementId> eSym = fm.GetFamilySymbolIds().GetEnumerator();
            while (eSym.MoveNext())
            {
                ElementId eleSym = eSym.Current;
                FamilySymbol fs = doc.GetElement(eleSym) as FamilySymbol;
                if (null == fs)
                {
                    continue;
                }
                // Each candidate costs a temporary instance and a rollback inside
                // GetDiameterBySymbol.
                double dimValue = GetDiameterBySymbol(doc, fs);
                double diff = Math.Abs(dDiameter - dimValue);
                if (diff < tmpDiff - 0.001)
                {
                    tmpDiff = diff;
                    retSym = fs;
                }
                else if (diff < tmpDiff + 0.001)
                {
                    // In the tie branch tmpDiff takes the newer difference, which can be up to
                    // 0.001 larger than before.
                    tmpDiff = diff;
                    if (dimValue > dDiameter + 0.001)
                    {
                        retSym = fs;
                    }
                }
            }
            if (null != retSym && !retSym.IsActive)
            {
                // Activation here is not rolled back, unlike the one inside GetDiameterBySymbol.
                retSym.Activate();
            }
            return retSym;
        }

        /// <summary>
        /// Scans every element of targetType and returns the first whose Name matches exactly, or
        /// null. When names repeat, the collector's order decides which element is returned.
        /// </summary>
        public static Element FindElementByName(Document doc, Type targetType, string targetName)
        {
            IEnumerator<Element> e = new FilteredElementCollector(doc).OfClass(targetType).ToElements().GetEnumerator();
            while (e.MoveNext())
            {
                Element curElement = e.Current;

                if (curElement.Name == targetName)
                {
                    return curElement;
                }
            }
            return null;
        }

        /// <summary>
        /// Returns true, with loadedFamily set, when a family named familyName already exists or
        /// when the file loads. The existing-family branch ignores fileName, so a file under an
        /// already-used family name is never loaded.
        /// </summary>
        public static bool LoadFamily(Document doc, string fileName, string familyName, ref Family loadedFamily)
        {
            bool bLoadFamily = false;

            Element oXFamily = FindElementByName(doc, typeof(Family), familyName);

            if (oXFamily == null)
            {
                bLoadFamily = doc.LoadFamily(fileName, out loadedFamily);
            }
            else
            {
                Family family = oXFamily as Family;
                loadedFamily = family;
                bLoadFamily = family != null;
            }

            return bLoadFamily;
        }
    }
}
