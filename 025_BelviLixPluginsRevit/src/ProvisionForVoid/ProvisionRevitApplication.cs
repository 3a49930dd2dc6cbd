/*
 * Hosts the provision-for-void plugin inside Revit. It keeps the Revit application, UI application
 * and active UI document in static fields shared by every instance of this class. OnStartup,
 * InitCommand and DocumentOpened fill those fields and then recompute PlatformSettings from them.
 * OnStartup creates the ProvisionRevitService, and InitCommand passes it the current UI
 * application and document before a command runs. CommandInsert continues to the base insert only
 * when customer data exists and the active view passes the Revit view check.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using Autodesk.Revit.ApplicationServices;
using Autodesk.Revit.DB.Events;
using Autodesk.Revit.UI;
using BelviLix.Plugins.Application.Provision;
using BelviLix.Plugins.Common;

namespace BelviLix.Plugins.Revit.ProvisionForVoid
{
    public class ProvisionRevitApplication : ProvisionApplication
    {
        [SuppressMessage("ReSharper", "StaticMemberInGenericType")]
        protected static UIApplication revitUiApp;
        [SuppressMessage("ReSharper", "StaticMemberInGenericType")]
        protected static Autodesk.Revit.ApplicationServices.Application revitApp;
        [SuppressMessage("ReSharper", "StaticMemberInGenericType")]
        protected static UIDocument revitUiDoc;

        public ProvisionRevitApplication(string pluginName) : base(pluginName)
        {
            // This reads the static fields, which are set only by OnStartup, InitCommand or
            // DocumentOpened.
            PlatformSettings = Common.PlatformSettings.Set(RevitUtils.ReadRevitPlatformSettings(revitApp, revitUiDoc));
        }

        public int InitCommand(ExternalCommandData commandData)
        {
            revitUiApp = commandData.Application;
            revitApp = commandData.Application.Application;
            revitUiDoc = commandData.Application.ActiveUIDocument;

            // Only a ProvisionRevitService receives the Revit handles; any other service is left
            // as it is, and the method returns 0 either way.
            if (ProvisionService is ProvisionRevitService service)
                service.Initialize(revitUiApp, revitUiDoc);

            return 0;
        }

        public virtual Result OnStartup(UIControlledApplication application)
        {
            try
            {
                ProvisionService = new ProvisionRevitService();
                Initialize();
                // The Revit handles are read after base Initialize, and platform settings are
                // computed from them only after they are read.
                RevitUtils.GetRevitAppsAndDoc(application, out revitUiApp, out revitApp, out revitUiDoc);
                PlatformSettings = Common.PlatformSettings.Set(RevitUtils.ReadRevitPlatformSettings(revitApp, revitUiDoc));
                // Subscribing here refreshes the active document and platform settings each time a
                // document opens.
                application.ControlledApplication.DocumentOpened += DocumentOpened;
            }
            catch (Exception ex)
            {
                // Any startup exception is shown to the user and reported to Revit as Failed.
                ShowException(ex, PluginName);
                return Result.Failed;
            }
            return Result.Succeeded;
        }

        public virtual Result OnShutdown(UIControlledApplication application)
        {
            return Result.Succeeded;
        }

        public override void CommandInsert(bool selectSingle = false)
        {
            if (!InitializeApp()) return;
            base.CommandInsert(selectSingle);
        }

        private bool InitializeApp(bool checkValidView = true)
        {
            try
            {
                // With checkValidView false, both the customer data check and the view check are
                // skipped.
                if (!checkValidView) return true;
                return CustomerData != null && RevitUtils.CheckValidRevitView(CustomerData.ApplicationName, revitUiDoc);
            }
            catch
            {
                return false;
            }
        }

        private void DocumentOpened(object sender, DocumentOpenedEventArgs args)
        {
            // Opens that did not succeed leave the stored document and settings unchanged.
            if (args.Status != RevitAPIEventStatus.Succeeded) return;
            revitUiDoc = revitUiApp.ActiveUIDocument;
            PlatformSettings = Common.PlatformSettings.Set(RevitUtils.ReadRevitPlatformSettings(revitApp, revitUiDoc));
        }
    }
}
