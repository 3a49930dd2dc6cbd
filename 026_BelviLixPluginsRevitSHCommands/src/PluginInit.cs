/*
 * Prepares shared plugin state for a command. It registers a new RevitSHInteration, built from
 * SHPanel.currentApplication and the command data, with the singleton SHInteractionManager, and
 * creates the temp folder if it is missing.
 */
using System.IO;
using Autodesk.Revit.UI;
using BrabeRex;
using AlveVia;

namespace BelviLix.Plugins.Revit.SH.Commands
{
    public class PluginInit
    {
        private static ExternalCommandData CurRevit;
        public static bool Init(ExternalCommandData revit)
        {
            // Reference comparison: passing the same ExternalCommandData object again returns true
            // at once and skips the setup below.
            if (CurRevit == revit)
            {
                return true;
            }
            CurRevit = revit;

            DrareRex.RevitSHInteration shInteration = new DrareRex.RevitSHInteration(SHPanel.currentApplication, revit);

            SHInteractionManager.GetInstance().SHInteraction = shInteration;

            string sTempPath = SHCommonSettings.SHTempPath;
            if (!Directory.Exists(sTempPath))
            {
                Directory.CreateDirectory(sTempPath);
            }

            return true;
        }
    }
}
