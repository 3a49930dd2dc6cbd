/*
 * Acts as the project-level parameter host, backed by one named DataStorage element in the Revit
 * document, which EcodialStorage wraps. Its parameter-host members report that no parameter is
 * Revit-parameter-based or circuit-based, and they send every parameter to that storage element.
 */
using System;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.ExtensibleStorage;
using Welvidor.BelviLix.Common.Data;
using Welvidor.BelviLix.Common.Element;
using Welvidor.RevitAPI.Element;
using Welvidor.RevitCommonUtils;

namespace Welvidor.BelviLix.Electrical.Ecodial
{
    using Element = Autodesk.Revit.DB.Element;

    public class EcodialProject : IEcodialParameterApplicable, IElementBased
    {
        private EcodialStorage extStorage;
        private DataStorage dse;

        public EcodialProject(Document doc)
        {
            if (doc == null)
            {
                throw new ArgumentNullException("doc");
            }

            // Looks the storage element up by name first and creates it only when the lookup
            // returns null, so an existing element is reused.
            this.dse = doc.DataStorageByName(DataStorageNames.ElectricalCalculationProject) ?? DataStorageNames.Create(doc, DataStorageNames.ElectricalCalculationProject);
            this.extStorage = new EcodialStorage(this.dse);
        }

        public EcodialStorage Storage
        {
            get
            {
                return this.extStorage;
            }
        }

        public Element ApiElement
        {
            get
            {
                return this.dse;
            }
        }

        /// <summary>
        /// Returns false for every parameter, and RevitParameter below returns null to match, so
        /// project values are held only in the storage element.
        /// </summary>
        public bool RevitParameterBased(EcodialParameter ep)
        {
            return false;
        }

        public CParameter RevitParameter(EcodialParameter ep)
        {
            return null;
        }

        public Element ParameterHostElement(EcodialParameter ep)
        {
            return this.ApiElement;
        }

        public bool IsCircuitParameter(EcodialParameter ep)
        {
            return false;
        }
    }
}
