using Autodesk.Revit.DB;
using Autodesk.Revit.UI;

namespace Welvidor.BelviLix.Features1
{
    public class PluginInit
    {
        public static bool Init(UIApplication revit)
        {
            // A repeat call with the same application returns early, so the tools are built only
            // once per application.
            if (CurRevitApp == revit)
            {
                return true;
            }
            CurRevitApp = revit;
            // After upgrade Revit 2019, Revit.ini is removed. So the ProgramData written in Revit.ini
            // can not be used anymore. So move the below code to here 

            global::BelviLix.Plugins.Common.PluginSetting.MagiProgramDataTag =
                        Welvidor.BelviLix.Interop.Utils.CRevAppUtils.contentFolder();
            // The connect tool needs the content folder, so MagiProgramDataTag must be set before
            // this line.
            Modify.SegmentConnectInterfaceUtils segConnUtils =
                new Modify.SegmentConnectInterfaceUtils(revit, global::BelviLix.Plugins.Common.PluginSetting.MagiProgramDataTag);
            Modify.OffsetInterfaceUtils offsetUtils = new Welvidor.BelviLix.Modify.OffsetInterfaceUtils(revit);

            // This fills the singleton that ModifyInterfaceManager callers read; before Init runs,
            // both properties are null.
            Modify.ModifyInterfaceManager.GetInstance().SegmentConnect = segConnUtils;
            Modify.ModifyInterfaceManager.GetInstance().VerticalOffset = offsetUtils;

            return true;
        }
        private static Autodesk.Revit.UI.UIApplication CurRevitApp = null;
    }
}
