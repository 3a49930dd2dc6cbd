// BelviLix element and calculation layer (Welvidor.BelviLix): the national classification of product types, written from its callers.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using Autodesk.Revit.DB;
using Welvidor.BelviLix.Common.Data.Serialization;
using Welvidor.BelviLix.Interop.Utils;
using Welvidor.RevitCommonUtils;

namespace Welvidor.BelviLix
{
    /// <summary>
    /// The project's active classification is a tree (ClassificationRoot XML) kept in the project
    /// information's settings; each node names the part classes it applies to. A family type takes
    /// a node's code in its national code parameter, and the node's chosen additional properties in
    /// its settings.
    /// </summary>
    public static class CRevClassificationHandler
    {
        /// <summary>The project information's setting that holds the active classification.</summary>
        public const string ClassificationStorageName = "MC Classification";

        /// <summary>The prefix of the type settings the additional properties are written to.</summary>
        public const string AdditionalPropStorageName = "MC Classification ";

        [Flags]
        public enum AdditionalPropsId
        {
            None = 0,
            System = 1,
            Group = 2,
            Tandf = 4,
            UniclassCode = 8,
            UniclassTitle = 16,
        }

        public enum AdditionalErrorCodes
        {
            None = 0,
            NoClassificationsAvailable = 1,
            Cancelled = 2,
            ClassificationNotFound = 3,
        }

        /// <summary>The project's active classification tree; null when it has none.</summary>
        public static Classification activeClassification(CRevDocument doc)
        {
            var info = doc?.document?.ProjectInformation;
            var xml = info == null ? null : new CRevElementSettings(info).value(ClassificationStorageName);
            return string.IsNullOrEmpty(xml) ? null : ClassificationRoot.GetDataFromXml(xml).RootClassification;
        }

        /// <summary>The leaf classifications of the part class (of every part class when it is 0).</summary>
        public static List<Classification> classificationsOfPartClass(CRevDocument doc, int partClassId)
        {
            var result = new List<Classification>();
            collect(activeClassification(doc), partClassId, result);
            return result;
        }

        private static void collect(Classification node, int partClassId, List<Classification> result)
        {
            if (node == null)
                return;
            if (!node.IsRootItem && Classification.NoChilren(node) && (partClassId == 0 || node.PartClasses.Contains(partClassId)))
                result.Add(node);
            node.Classifications.ForEach(child => collect(child, partClassId, result));
        }

        private static Classification find(Classification node, string guid)
        {
            if (node == null || string.IsNullOrEmpty(guid))
                return null;
            return node.Guid == guid ? node : node.Classifications.Select(child => find(child, guid)).FirstOrDefault(found => found != null);
        }

        /// <summary>
        /// Lets the user pick one of the part class's classifications (of all, with allPartClasses),
        /// the current guid preselected; the pick is returned in guid. With allowEmpty, "no
        /// classification" can be picked too, giving an empty guid.
        /// </summary>
        public static bool selectNationalClassification(CRevDocument doc, int partClassId, bool allPartClasses, ref string guid, bool allowEmpty, out AdditionalErrorCodes errorCode)
        {
            var candidates = classificationsOfPartClass(doc, allPartClasses ? 0 : partClassId);
            if (!candidates.Any())
            {
                errorCode = AdditionalErrorCodes.NoClassificationsAvailable;
                return false;
            }
            var items = candidates.Cast<object>().ToList();
            if (allowEmpty)
                items.Insert(0, string.Empty);
            var current = guid;
            var list = new ListBox { ItemsSource = items, SelectedItem = candidates.FirstOrDefault(c => c.Guid == current), Height = 300 };
            var ok = new Button { Content = "OK", IsDefault = true, Width = 80 };
            var window = new Window
            {
                Title = CRevString.localStr(CommonTxtId.ClassificationShParamsUpdated, "National classification"),
                SizeToContent = SizeToContent.WidthAndHeight,
                Content = new StackPanel { Children = { list, ok } },
            };
            ok.Click += (s, e) => window.DialogResult = list.SelectedItem != null;
            if (window.ShowDialog() != true)
            {
                errorCode = AdditionalErrorCodes.Cancelled;
                return false;
            }
            guid = (list.SelectedItem as Classification)?.Guid ?? string.Empty;
            errorCode = AdditionalErrorCodes.None;
            return true;
        }

        /// <summary>
        /// The classification's texts: the whole line (the same in both languages, the tree keeping
        /// one), its code, its abbreviation as the read code and its description. False, texts
        /// untouched, when the guid names no classification of the project.
        /// </summary>
        public static bool getClassificationToString(CRevDocument doc, int partClassId, string guid, ref string classificationFi, ref string classificationSw,
            ref string functionalCodeCaption, ref string designationCaption, ref string readCode)
        {
            var node = find(activeClassification(doc), guid);
            if (node == null)
                return false;
            classificationFi = classificationSw = node.ToString();
            functionalCodeCaption = node.Code;
            readCode = node.Abbreviation;
            designationCaption = node.Description;
            return true;
        }

        /// <summary>The value of an additional property of the node.</summary>
        private static string additionalValue(Classification node, AdditionalPropsId prop)
        {
            var ancestors = new List<Classification>();
            for (var n = node; n != null && !n.IsRootItem; n = n.Parent)
                ancestors.Insert(0, n);
            switch (prop)
            {
                case AdditionalPropsId.System: return ancestors.First().Code;
                case AdditionalPropsId.Group: return ancestors.Count > 1 ? ancestors[1].Code : node.Code;
                case AdditionalPropsId.Tandf: return node.Abbreviation + " " + node.Description;
                case AdditionalPropsId.UniclassCode: return node.Code;
                default: return node.Description;
            }
        }

        /// <summary>
        /// Writes the classification to the types: its code to the national code parameter and the
        /// chosen additional properties to the types' settings (with overwrite, over values already
        /// there). Runs in the caller's transaction, or in its own when none is open. False when
        /// the guid names no classification or a type could not take it; showResults tells the user
        /// so, and createUpdateReport adds a line per failed type to result.
        /// </summary>
        public static bool updateClassificationParameters(CRevDocument doc, IEnumerable<FamilySymbol> symbols, int partClassId, string guid, bool overwrite,
            AdditionalPropsId additionalProps, bool showResults, CRevOperationResult result = null, bool createUpdateReport = false)
        {
            var node = find(activeClassification(doc), guid);
            if (node == null)
            {
                if (showResults)
                    CRevUIUtils.errMsg(71220, "There is no active classification available. Define active classification for the dataset.");
                return false;
            }
            var document = doc.document;
            Transaction own = document.IsModifiable ? null : new Transaction(document, "Update classification");
            own?.Start();
            bool success = true;
            foreach (var symbol in symbols.Where(s => s != null))
            {
                var parameters = new CElementParameters(symbol);
                string oldCode = null;
                bool done = (!overwrite && parameters.tryGetValue(CSharedParamId.MC_NATIONAL_CODE.ToString(), ref oldCode) && !string.IsNullOrEmpty(oldCode))
                    || symbol.setValue(CSharedParamId.MC_NATIONAL_CODE, node.Code);
                var settings = new CRevElementSettings(symbol);
                foreach (AdditionalPropsId prop in Enum.GetValues(typeof(AdditionalPropsId)))
                {
                    if (prop != AdditionalPropsId.None && additionalProps.HasFlag(prop) && (overwrite || settings.value(AdditionalPropStorageName + prop) == null))
                        settings.setValue(AdditionalPropStorageName + prop, additionalValue(node, prop));
                }
                if (!done && createUpdateReport)
                    result?.addResultMessage(CRevString.localStr(CommonTxtId.ClassificationShParamsUpdated, "National classification shared parameters updated"),
                        (int)CommonTxtId.ClassificationShParamsUpdated, CRevResultMessage.ResultType.Failure, symbol);
                success &= done;
            }
            own?.Commit();
            if (!success && showResults)
                CRevUIUtils.errMsg(CommonTxtId.ClassificationShParamsUpdated, "National classification shared parameters could not be updated for every type.");
            return success;
        }
    }
}
