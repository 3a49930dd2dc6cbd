/*
 * Turns setting names read from text into TreeOption and TreeIndex enum values by testing the
 * input against a fixed list of names with case ignored. Anything that matches no name comes back
 * as Invalid rather than throwing. The XML loader in XMLTreeFilterAndConfig calls both methods
 * while rebuilding tree filters. Each string here therefore has to equal, apart from case, the
 * text stored in a file's TreeIndex attribute or option Name attribute for that entry to be
 * recognised.
 */
using System;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.ExternalService;
using Autodesk.Revit.UI;
using Autodesk.Revit.Exceptions;
using System.Windows.Forms;
using System.Xml.Serialization;
using Autodesk.Revit.DB.ExtensibleStorage;
using Autodesk.Revit.UI.Selection;
using RalreRen;
namespace RalreRen
{
    public class DataConvert
    {
        /// <summary>
        /// Tests option against each name in turn with ignoreCase set to true, so "level", "Level"
        /// and "LEVEL" all give TreeOption.Level. string.Compare orders null before every string,
        /// so a null option never compares equal and falls through to Invalid.
        /// </summary>
        public static TreeOption OptionConvertToEnum(string option)
        {
            if (string.Compare("Project", option, true) == 0)
            {
                return TreeOption.Project;
            }
            if (string.Compare("Discipline", option, true) == 0)
            {
                return TreeOption.Discipline;
            }
            if (string.Compare("Level", option, true) == 0)
            {
                return TreeOption.Level;
            }
            if (string.Compare("Category", option, true) == 0)
            {
                return TreeOption.Category;
            }
            if (string.Compare("ProductClass", option, true) == 0)
            {
                return TreeOption.ProductClass;
            }
            if (string.Compare("System", option, true) == 0)
            {
                return TreeOption.System;
            }
            if (string.Compare("Type", option, true) == 0)
            {
                return TreeOption.Type;
            }
            if (string.Compare("Family", option, true) == 0)
            {
                return TreeOption.Family;
            }

            // Invalid is the shared fallback. In ConvertToTreeFilterCollector two unknown option
            // names both map to Invalid, and only the first of them is kept because the dictionary
            // is checked with ContainsKey.
            return TreeOption.Invalid;
        }


        /// <summary>
        /// Uses the same case-insensitive chain as OptionConvertToEnum, here for the A-side,
        /// B-side, system, project and generic-model tree names.
        /// </summary>
        public static TreeIndex TreeIndexConvertToEnum(string strIndex)
        {
            if (string.Compare("SelectionAPiping", strIndex, true) == 0)
            {
                return TreeIndex.SelectionAPiping;
            }
            if (string.Compare("SelectionAVentilation", strIndex, true) == 0)
            {
                return TreeIndex.SelectionAVentilation;
            }
            if (string.Compare("SelectionAElectrical", strIndex, true) == 0)
            {
                return TreeIndex.SelectionAElectrical;
            }

            if (string.Compare("SelectionBPiping", strIndex, true) == 0)
            {
                return TreeIndex.SelectionBPiping;
            }
            if (string.Compare("SelectionBVentilation", strIndex, true) == 0)
            {
                return TreeIndex.SelectionBVentilation;
            }
            if (string.Compare("SelectionBElectrical", strIndex, true) == 0)
            {
                return TreeIndex.SelectionBElectrical;
            }
            if (string.Compare("SelectionBOther", strIndex, true) == 0)
            {
                return TreeIndex.SelectionBOther;
            }
            if (string.Compare("SelectionBArchitectural", strIndex, true) == 0)
            {
                return TreeIndex.SelectionBArchitectural;
            }
            if (string.Compare("SelectionBStructural", strIndex, true) == 0)
            {
                return TreeIndex.SelectionBStructural;
            }

            if (string.Compare("SystemPiping", strIndex, true) == 0)
            {
                return TreeIndex.SystemPiping;
            }
            if (string.Compare("SystemVentilation", strIndex, true) == 0)
            {
                return TreeIndex.SystemVentilation;
            }

            if (string.Compare("SelectionProject", strIndex, true) == 0)
            {
                return TreeIndex.SelectionProject;
            }

            if (string.Compare("SelectionAGenericModel", strIndex, true) == 0)
            {
                return TreeIndex.SelectionAGenericModel;
            }
            if (string.Compare("SelectionBGenericModel", strIndex, true) == 0)
            {
                return TreeIndex.SelectionBGenericModel;
            }

            // Every unrecognised index string lands on this one value. When filters are collected,
            // all unknown filters share the Invalid key, so only the first of them is kept.
            return TreeIndex.Invalid;
        }
    }
}
