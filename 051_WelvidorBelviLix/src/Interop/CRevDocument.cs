// BelviLix element and calculation layer (Welvidor.BelviLix): the add-in's view of a Revit document (one per document), with its levels and its dataset project.
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using Autodesk.Revit.DB;

namespace Welvidor.BelviLix
{
    public partial class CRevDocument
    {
        private static readonly ConditionalWeakTable<Document, CRevDocument> sm_documents = new ConditionalWeakTable<Document, CRevDocument>();

        private CRevDocument(Document document)
        {
            this.document = document;
        }

        /// <summary>The add-in's document of the Revit document; the same object on every call.</summary>
        public static CRevDocument get(Document document) => document == null ? null : sm_documents.GetValue(document, d => new CRevDocument(d));

        public Document document { get; }

        public View ActiveView => document.ActiveView;

        public string title => document.Title;

        /// <summary>The document's levels, lowest first.</summary>
        public List<Level> allLevels => new FilteredElementCollector(document).OfClass(typeof(Level)).Cast<Level>().OrderBy(l => l.Elevation).ToList();

        /// <summary>The level an elevation stands on: the highest level at or below it, else the lowest level.</summary>
        public Level solveLevelOfElevation(double elevation)
        {
            var levels = allLevels;
            return levels.LastOrDefault(l => l.Elevation <= elevation + 1e-9) ?? levels.FirstOrDefault();
        }

        /// <summary>The domestic water standard of the document's dataset (CommonCalculation.eDomesticWaterStandard); 0 while no dataset sets one.</summary>
        public int domesticWaterStandard { get; set; }

        /// <summary>The gas standard of the document's dataset; 0 while no dataset sets one.</summary>
        public int gasStandard { get; set; }

        /// <summary>Whether a tag is placed with each new element.</summary>
        public bool tagOnPlacement { get; set; }

        /// <summary>The dataset data the document carries.</summary>
        public CRevDatasetSource datasetSource() => new CRevDatasetSource(document);

        /// <summary>The native dataset project the document is joined to; the native core's stand-in keeps none, so null.</summary>
        public unsafe CMrvProject* datasetProject() => null;
    }
}
