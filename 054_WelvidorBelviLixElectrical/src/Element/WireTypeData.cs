/*
 * Wraps one Revit wire type, holding its cable dimensions, conductor counts, classification and
 * conductor sizes as editable properties. The constructor and Refresh copy the shared parameter
 * values into those properties. Insulation and material names come from a companion conductor data
 * object built from the same wire type. Save writes the conductor settings and then every property
 * back to the element, and SaveAndCommit runs that save inside its own transaction. A static
 * helper maps conductor type identifiers onto the Ecodial conductor arrangement enum.
 */
using Welvidor.BelviLix.Common.Element;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Electrical;
using Welvidor.BelviLix.Electrical.Ecodial;
using Welvidor.RevitAPI.ExtStorage;
using Welvidor.RevitCommonUtils;

namespace Welvidor.BelviLix.Electrical.Element
{
    public class WireTypeData : IElementBased
    {
        /// <summary>
        /// Built from the same wire type as the properties. It supplies the insulation and material
        /// names and the draft state, and Save stores its settings before writing the parameters.
        /// </summary>
        private WireConductorData conductorData;

        public WireTypeData(WireType wt)
        {
            WireTypeElement = wt;
            conductorData = new WireConductorData(wt);
            // The result is ignored, so a parameter that cannot be read leaves its property at the
            // default value: 0, false or null.
            ReadParameters();
        }

        public Autodesk.Revit.DB.Element ApiElement => WireTypeElement;
        public WireType WireTypeElement { get; private set; }

        public double Height { get; set; }
        public double Weight { get; set; }
        public double Width { get; set; }
        public int NumberOfPhases { get; set; }
        public int NumberOfNeutrals { get; set; }
        public int NumberOfPEs { get; set; }
        public bool InUse { get; set; }
        public string CableClassification { get; set; }
        public double PhSize { get; set; }
        public double PESize { get; set; }
        public double NSize { get; set; }

        public IWireConductorProperties ConductorProperties => conductorData;

        /// <summary>
        /// True whenever the conductor data reports itself as empty.
        /// </summary>
        public bool IsDraft => conductorData.IsEmpty;

        public void Refresh()
        {
            // Reloads both the conductor data and the properties from the element, discarding any
            // property edits that have not been saved.
            conductorData.Refresh();
            ReadParameters();
        }

        public bool Save()
        {
            // The conductor settings are saved whatever happens next, but the return value only
            // reflects the parameter writes. Callers must already have a transaction open;
            // SaveAndCommit opens one for them.
            conductorData.SaveSettings();
            return SetParameters();
        }

        public bool SaveAndCommit()
        {
            using (Transaction transaction = new Transaction(ApiElement.Document, "Save element data"))
            {
                transaction.Start();
                bool status = Save();
                // If Save fails, Commit is skipped because of the short-circuit. The using block
                // then disposes the started transaction without committing it, which rolls back
                // its changes.
                if (status && transaction.Commit() == TransactionStatus.Committed)
                {
                    return true;
                }

                return false;
            }
        }

        /// <summary>
        /// Only the single-core, multi-core and insulated identifiers are mapped. Any other
        /// identifier returns the enum's default value.
        /// </summary>
        public static EcodialConductorArrangement conductorArrangement(ConductorTypeIdentifiers id)
        {
            switch (id)
            {
                case ConductorTypeIdentifiers.SingleCore:
                    return EcodialConductorArrangement.Single_core;
                case ConductorTypeIdentifiers.MultiCore:
                    return EcodialConductorArrangement.Multi_core;
                case ConductorTypeIdentifiers.Insulated:
                    return EcodialConductorArrangement.Insulated;
                default:
                    return default(EcodialConductorArrangement);
            }
        }

        private bool ReadParameters()
        {
            CElementParameters elParams = new CElementParameters(WireTypeElement);

            // Counts the parameters read successfully. There are 11 reads, and the method reports
            // success only when all of them succeed.
            int numOfFilledParams = 0;

            double weight = 0;
            if (elParams.tryGetValue(CSharedParamId.ElectricalCableWeight, ref weight, UnitTypeId.KilogramsPerMeter))
            {
                Weight = weight;
                numOfFilledParams++;
            }

            double width = 0;
            if (elParams.tryGetValue(CSharedParamId.ElectricalCableDiameter, ref width, UnitTypeId.Millimeters))
            {
                Width = width;
                numOfFilledParams++;
            }

            double height = 0;
            if (elParams.tryGetValue(CSharedParamId.ElectricalCableHeight, ref height, UnitTypeId.Millimeters))
            {
                Height = height;
                numOfFilledParams++;
            }

            int phases = 0;
            if (elParams.tryGetValue(CSharedParamId.ElectricalCableNumberOfPhaseConductors, ref phases))
            {
                NumberOfPhases = phases;
                numOfFilledParams++;
            }

            int neutrals = 0;
            if (elParams.tryGetValue(CSharedParamId.ElectricalCableNumberOfNeutralConductors, ref neutrals))
            {
                NumberOfNeutrals = neutrals;
                numOfFilledParams++;
            }

            int pes = 0;
            if (elParams.tryGetValue(CSharedParamId.ElectricalCableNumberOfProtectiveGroundingConductors, ref pes))
            {
                NumberOfPEs = pes;
                numOfFilledParams++;
            }

            int inUse = 0;
            if (elParams.tryGetValue(CSharedParamId.ElectricalNotInUse, ref inUse))
            {
                // The stored parameter means "not in use", so its value is inverted. A stored 0
                // gives InUse true, and a stored 1 gives InUse false.
                InUse = inUse == 0;
                ++numOfFilledParams;
            }

            string cableClassification = string.Empty;
            if (elParams.tryGetValue(CSharedParamId.ElectricalCableClassification, ref cableClassification))
            {
                CableClassification = cableClassification;
                ++numOfFilledParams;
            }

            double phSize = 0;
            if (elParams.tryGetValue(CSharedParamId.ElectricalSizeForClassification, ref phSize))
            {
                PhSize = phSize;
                ++numOfFilledParams;
            }

            double peSize = 0;
            if (elParams.tryGetValue(CSharedParamId.ElectricalSizeForClassificationPE, ref peSize))
            {
                PESize = peSize;
                ++numOfFilledParams;
            }

            double nSize = 0;
            if (elParams.tryGetValue(CSharedParamId.ElectricalSizeForClassificationN, ref nSize))
            {
                NSize = nSize;
                ++numOfFilledParams;
            }

            // If, for example, only the height parameter is missing, the count reaches 10 and the
            // method returns false. The other ten properties have still been set.
            return 11 == numOfFilledParams;
        }

        private bool SetParameters()
        {
            CElementParameters elParams = new CElementParameters(WireTypeElement);
            // Using &= means every setValue call still runs after an earlier one fails. The result
            // is true only if all 15 writes succeed.
            bool status = true;

            status &= elParams.setValue(CSharedParamId.ElectricalCableWeight, Weight, UnitTypeId.KilogramsPerMeter);
            status &= elParams.setValue(CSharedParamId.ElectricalCableDiameter, Width, UnitTypeId.Millimeters);
            status &= elParams.setValue(CSharedParamId.ElectricalCableHeight, Height, UnitTypeId.Millimeters);
            status &= elParams.setValue(CSharedParamId.ElectricalCableNumberOfPhaseConductors, NumberOfPhases);
            status &= elParams.setValue(CSharedParamId.ElectricalCableNumberOfNeutralConductors, NumberOfNeutrals);
            status &= elParams.setValue(CSharedParamId.ElectricalCableNumberOfProtectiveGroundingConductors, NumberOfPEs);
            // Applies the reverse of the read mapping, so InUse true is stored as 0.
            int inUse = InUse ? 0 : 1;
            status &= elParams.setValue(CSharedParamId.ElectricalNotInUse, inUse);
            status &= elParams.setValue(CSharedParamId.ElectricalCableClassification, CableClassification);
            status &= elParams.setValue(CSharedParamId.ElectricalSizeForClassification, PhSize);
            status &= elParams.setValue(CSharedParamId.ElectricalSizeForClassificationPE, PESize);
            status &= elParams.setValue(CSharedParamId.ElectricalSizeForClassificationN, NSize);

            // The insulation and material names are written from the conductor data, not from
            // properties of this class.
            status &= elParams.setValue(CSharedParamId.ElectricalCableInsulation, conductorData.InsulationName);
            status &= elParams.setValue(CSharedParamId.ElectricalPhaseMaterial, conductorData.PhaseMaterialName);
            status &= elParams.setValue(CSharedParamId.ElectricalPEMaterial, conductorData.PEMaterialName);
            status &= elParams.setValue(CSharedParamId.ElectricalNeutralMaterial, conductorData.NeutralMaterialName);
            return status;
        }
    }
}
