/*
 * Places a generic air handling unit. It checks that the family template exists in the content
 * folder, lets the external GAHU interface run its command, and then updates the elevation of the
 * instance it returns. All model changes happen inside one transaction group, so a successful run
 * becomes a single undo step and a failure or cancellation is rolled back. Do returns true in
 * every path, including errors.
 */
using System;
using System.IO;
using System.Windows;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using Welvidor.BelviLix;
using Welvidor.BelviLix.Features.Common;
using Welvidor.BelviLix.Features1;
using Welvidor.BelviLix.Interop.Utils;
using Welvidor.RevitCommonUtils;
using Application = Autodesk.Revit.ApplicationServices.Application;

namespace Welvidor.BelviLix.Features.External
{
    public class GenericAHU : FeatureImplementationBase
    {
        public GenericAHU(UIApplication uiApp)
            : base(uiApp)
        {
        }

        public override bool Do()
        {
            Document doc = UiApplication.ActiveUIDocument.Document;

            // The group collects the transactions made by the interface command and by the
            // parameter update below. Assimilate at the end merges them into one entry under the
            // localized name.
            using (TransactionGroup tGroup = new TransactionGroup(doc, CRevString.localStr(72402, "Generic AHU")))
            {
                tGroup.Start();

                try
                {
                    String contentPath = CRevAppUtils.contentFolder();
                    // Both paths are built by appending to the content folder, so the template and
                    // the report must sit in its Design subfolder.
                    String rfaPath = contentPath + "\\Design\\MC Generic AHU.rfa";
                    String reportTemplatePath = contentPath + "\\Design\\GAHU Report Template.xlsx";
                    if (File.Exists(rfaPath))
                    {
                        GAHUInterface gahu = new GAHUInterface(rfaPath, reportTemplatePath, UiApplication);
                        FamilyInstance fi = gahu.runCommand();
                        // A null instance means the command produced no family instance, so
                        // everything it did is rolled back.
                        if (fi != null)
                        {
                            using (Transaction trans = new Transaction(doc, "Update parameters"))
                            {
                                trans.Start();
                                // The instance is wrapped in a detailed element so its elevation
                                // can be recomputed. This needs its own transaction inside the
                                // group.
                                CRevElement elem = CRevElementFactory.instance.createDetailedElement(fi);
                                elem.updateElevation();
                                trans.Commit();
                            }
                            tGroup.Assimilate();
                        }
                        else
                        {
                            tGroup.RollBack();
                        }
                    }
                    else
                    {
                        String txt = CRevString.localStr(73454, "Family cannot be created. Template RFA not found for the general AHU.");
                        CRevUIUtils.errMsg(0, txt + ": " + rfaPath);
                    }

                    return true;
                }
                catch (Autodesk.Revit.Exceptions.OperationCanceledException)
                {
                    tGroup.RollBack();
                    MTrace.WriteLine(MTrace.Note, "User cancelled the operation");
                }
                catch (Exception e)
                {
                    tGroup.RollBack();
                    MTrace.WriteLine(MTrace.Error, "Exception: " + e.Message);
                    String fName = CRevString.localStr(72402, "Generic AHU");
                    String failed = CRevString.localStr(45550, "Failed");
                    CRevUIUtils.errMsg(0, fName + ": " + failed);
                }
            }
            return true;
        }
    }
}
