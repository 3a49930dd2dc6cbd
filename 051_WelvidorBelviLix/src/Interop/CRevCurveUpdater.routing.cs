// BelviLix element and calculation layer (Welvidor.BelviLix): the updater that notes the curves a drawing tool adds and gives them the values chosen for them.
using System;
using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.DB;
using Welvidor.RevitCommonUtils;

namespace Welvidor.BelviLix
{
    public partial class CRevCurveUpdater
    {
        // Insulation thickness new curves get, 25 mm, as the routing path calculation insulates with.
        private const double InsulationThickness = 0.08202099737532809;

        public string insulationSerie { get; set; } = string.Empty;

        public bool diameterLockSize { get; set; }

        public bool widthLockSize { get; set; }

        public bool heightLockSize { get; set; }

        /// <summary>The sizing method chosen for the curves; it is read by the sizing, not written to them.</summary>
        public string sizingMethod { get; set; } = string.Empty;

        public string installationCode { get; set; } = string.Empty;

        public string installationDescriptionCode { get; set; } = string.Empty;

        public string statusCode { get; set; } = string.Empty;

        public string statusDescriptionCode { get; set; } = string.Empty;

        public string systemCode { get; set; } = string.Empty;

        public string systemName { get; set; } = string.Empty;

        /// <summary>The system's classification values (parameter name, value) new curves take.</summary>
        public Dictionary<string, string> classificationValues { get; } = new Dictionary<string, string>();

        /// <summary>Takes the classification values of the electrical system chosen in the dialog; the code "-" stands for none.</summary>
        public void getElecSystemClassificationValues(Document document, CRevElectricalCurveDialogData data)
        {
            classificationValues.Clear();
            foreach (var value in data.systemClassificationValues)
                classificationValues[value.Key] = value.Value;
            if (!string.IsNullOrEmpty(systemCode))
                classificationValues[CSharedParamId.EElectricalSystemsCode.ToString()] = systemCode;
        }

        public override void Execute(UpdaterData data)
        {
            base.Execute(data);
            if (!applyCurveData) return;
            var document = data.GetDocument();
            foreach (var id in data.GetAddedElementIds())
            {
                var element = document.GetElement(id);
                if (element is MEPCurve && element.Category?.Id.Value == (long)m_category)
                    Apply(element);
            }
        }

        /// <summary>Gives an added curve the insulation, size locks, codes and classification values set on the updater.</summary>
        private void Apply(Element curve)
        {
            var parameters = new CElementParameters(curve);
            if (!string.IsNullOrEmpty(insulationSerie))
                CRevUtil.insulate(curve, InsulationThickness, insulationSerie);
            int locks = (diameterLockSize ? 1 : 0) | (widthLockSize ? 2 : 0) | (heightLockSize ? 4 : 0);
            if (locks != 0)
                parameters.setValue(CSharedParamId.MC_INSTANCE_ADJUSTMENT_LOCK, (object)locks);
            if (!string.IsNullOrEmpty(installationCode))
                parameters.setValue(CSharedParamId.PIPING_BELVILIX_INSTALLATION_CODE, installationCode);
            var curveElement = new CRevCurveElement(curve);
            if (!string.IsNullOrEmpty(statusCode) && string.IsNullOrEmpty(curveElement.objectStatus))
                curveElement.setObjectStatus(statusCode, statusDescriptionCode);
            foreach (var value in classificationValues)
                parameters.setValue(value.Key, value.Value);
        }
    }
}
