/*
 * Insulation parameter updater: it reads an element's insulation text, applies it, then writes
 * either that text or a value from the matching insulation type into further parameters. If the
 * text is empty, those parameters are reset instead. Duct and pipe insulation types are loaded
 * once per instance.
 */
namespace Welvidor.BelviLix
{
    using Autodesk.Revit.DB;
    using Welvidor.RevitAPI.Element;
    using Welvidor.RevitCommonUtils;
    using System;
    using System.Collections.Generic;
    using System.Runtime.InteropServices;

    public class CRevInsulationParameterUpdater : IRevParameterUpdater
    {
        /// <summary>
        /// These lists stay null until checkInsulationTypes fills them, and after that they are
        /// kept for the life of the updater, even if a later call passes another document.
        /// </summary>
        private List<ElementType> ductInsulationTypes = null;
        private List<ElementType> pipeInsulationTypes = null;

        public virtual int getActionTextId() =>
            0xf50a;

        public virtual int getResultTextId() =>
            0xf50a;

        public virtual int getParameterGroupId() =>
            2;

        [return: MarshalAs(UnmanagedType.U1)]
        public virtual bool updateParameters(CRevElement elem, Document document)
        {
            ElementId id = null;
            string parameterText = "";
            // If the parameter cannot be read, the element is left alone and false is returned.
            if (!CElementParameters.tryGetValue<string>(elem.element, (BuiltInParameter) (-1150430), out parameterText))
            {
                return false;
            }
            bool changed = false;
            if (!string.IsNullOrEmpty(parameterText))
            {
                // The code uses | and |= rather than ||, so every setter and reset runs even after
                // changed is already true.
                changed = changed | CRevUtil.insulate(document, elem.element, parameterText);
                id = null;
                this.checkInsulationTypes(document);
                List<ElementType> insulationTypes = null;
                // Four category values select the duct insulation types; every other category,
                // pipes included, uses the pipe types.
                if ((((elem.category64 == -2008000L) || (elem.category64 == -2008010L)) || (elem.Category64 == -2008016L)) || (elem.Category64 == -2008020L))
                {
                    insulationTypes = this.ductInsulationTypes;
                }
                else
                {
                    insulationTypes = this.pipeInsulationTypes;
                }
                // Names are matched exactly and case-sensitively with no break, so if two types
                // share a name the last one wins; if none match, id stays null.
                foreach (ElementType type in insulationTypes)
                {
                    if (type.Name.Equals(parameterText))
                    {
                        id = type.Id;
                    }
                }
                Element element = null;
                if (id != null)
                {
                    element = document.GetElement(id);
                }
                string negativeMetric = string.Empty;
                if (element != null)
                {
                    using (CElementParameters parameters = new CElementParameters(element))
                    {
                        parameters.tryGetValue<string>(0xa7d, ref negativeMetric);
                    }
                }
                // Example: for text "Insul 25" whose matching type holds "Y" in 0xa7d, "Y" is
                // written to 0xa7f; if there is no match or the value is empty, "Insul 25" itself
                // is written.
                if (string.IsNullOrEmpty(negativeMetric))
                {
                    changed |= elem.Parameters.setValue<string>(0xa7f, parameterText);
                }
                else
                {
                    changed |= elem.Parameters.setValue<string>(0xa7f, negativeMetric);
                }
                // This parameter always receives the raw text, whichever value was written above.
                changed |= elem.Parameters.setValue<string>(0x7e1, parameterText);
            }
            else
            {
                // With empty text, seven parameters are reset, including the two that the branch
                // above sets.
                changed = ((((((changed | elem.Parameters.resetValue(0x7e1)) | elem.Parameters.resetValue(0xa0d)) | elem.Parameters.resetValue(0xa6f)) | elem.Parameters.resetValue(0xa0e)) | elem.Parameters.resetValue(0xa70)) | elem.Parameters.resetValue(0xa72)) | elem.Parameters.resetValue(0xa7f);
            }
            return changed;
        }

        public virtual Dictionary<string, string> getErrors() =>
            new Dictionary<string, string>();

        public virtual Dictionary<string, string> getWarnings() =>
            new Dictionary<string, string>();

        public void checkInsulationTypes(Document document)
        {
            // Each list is loaded only while it is still null, so the element scan runs at most
            // once per list for each updater.
            if (this.ductInsulationTypes == null)
            {
                this.ductInsulationTypes = Welvidor.RevitAPI.Element.ElementIter.ElementTypes(document, BuiltInCategory.OST_DuctInsulations);
            }
            if (this.pipeInsulationTypes == null)
            {
                this.pipeInsulationTypes = Welvidor.RevitAPI.Element.ElementIter.ElementTypes(document, BuiltInCategory.OST_PipeInsulations);
            }
        }
    }
}
