/*
 * Replaces the services of each picked IFC model with host MEP segments, then applies insulation
 * from every IFC insulation model the host reports, with a progress form for each pass that the
 * user can abort. The command sets the telemetry launch flag and command name and switches to the
 * host UI culture before checking the document, and it restores the culture on each return path.
 * Models whose replacement fails are collected, counted in a warning box owned by the first
 * progress form, and highlighted in the host.
 */
using System;
using System.Collections.Generic;
using System.Resources;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using ZalveZo;
using BrabeRex;
using AlveVia;
using BelviLix.Plugins.SH.UI.Views;

namespace AldaZa
{
    public class ExchangeIfcCommand : SHBaseCommand
    {
        public ExchangeIfcCommand()
        {
        }

        [return: MarshalAs(UnmanagedType.U1)]
        public override bool execute()
        {
            List<long> ifcModelIds = null;
            List<long> insulationIds = null;

            SHTelemetrySettings.sLaunchCommand = true;
            setRevitUICulture();

            SHTelemetrySettings.CurrentCommandName = SHCommandName.ExchangeIFCCommand;
            if (!checkDocumentValid())
            {
                restoreRevitUICulture();
                return false;
            }

            ISHInteraction shInterface = SHInteractionManager.GetInstance().SHInteraction;
            ifcModelIds = new List<long>();
            if (!SHInstallLogic.PickIFCModel(ref ifcModelIds))
            {
                restoreRevitUICulture();
                return false;
            }

            ResourceManager lResourceManager = SHCommonSettings.SHResourceManager;
            int modelCount = ifcModelIds.Count;
            // The first placeholder stays as {0} so the progress form can fill in the running
            // count; only the total is formatted now, so 5 models give "{0} / 5 " followed by the
            // localized suffix.
            string progressText = "{0} / " + String.Format("{0}", modelCount) + " " + lResourceManager.GetString("UI_IFCModelProcessed");
            string caption = lResourceManager.GetString("UI_IFCExchangerCaption");
            ProgressForm progressForm = null;
            try
            {
                // The MEP creator is set up once, before any ReplaceMEPSegments call in the loop.
                shInterface.InitMEPCreator();
                HashSet<long> failedIds = new HashSet<long>();
                progressForm = new ProgressForm(caption, progressText, modelCount);
                foreach (long modelId in ifcModelIds)
                {
                    // An abort returns false at once; the finally block still disposes the first
                    // form, and no insulation is applied.
                    if (progressForm.getAbortFlag())
                    {
                        restoreRevitUICulture();
                        return false;
                    }
                    if (!shInterface.ReplaceMEPSegments(modelId))
                    {
                        // A failed model does not stop the loop, and the HashSet keeps each id
                        // only once.
                        failedIds.Add(modelId);
                    }
                    progressForm.Increment();
                }

                insulationIds = new List<long>();
                shInterface.GetAllIfcInsulationModels(ref insulationIds);
                // The insulation pass runs only when the host reports at least one insulation
                // model, and the using block disposes its form even on abort.
                if (insulationIds.Count > 0)
                {
                    progressText = "{0} / " + String.Format("{0}", insulationIds.Count) + " " + lResourceManager.GetString("UI_IFCInsulationProcessed");
                    using (ProgressForm insulationForm = new ProgressForm(caption, progressText, insulationIds.Count))
                    {
                        foreach (long insulationId in insulationIds)
                        {
                            if (insulationForm.getAbortFlag())
                            {
                                restoreRevitUICulture();
                                return false;
                            }
                            shInterface.SetMEPInsulation(insulationId);
                            insulationForm.Increment();
                        }
                    }
                }

                if (failedIds.Count > 0)
                {
                    string warning = lResourceManager.GetString("Warning_ExchangeIFCModel");
                    string title = lResourceManager.GetString("UI_WaringTitle");
                    // The count comes before the localized text, so 2 failures give "2 " followed
                    // by the warning.
                    MessageBox.Show(progressForm, String.Format("{0} {1}", failedIds.Count, warning), title);
                    shInterface.highlightObjects(failedIds);
                }
            }
            finally
            {
                if (progressForm != null)
                {
                    progressForm.Dispose();
                }
            }

            restoreRevitUICulture();
            return true;
        }

        /// <summary>
        /// This command reports no telemetry.
        /// </summary>
        public override TelemetryBaseInfo getTelemetryStr()
        {
            return null;
        }
    }
}
