/*
 * Lets the user choose an .ifc file and imports its space and room information into the Spaces
 * list, reporting cancel, failure or success.
 */
namespace Welvidor.BelviLix.Features.Common
{
    using Microsoft.Win32;
    using Welvidor.RevitCommonUtils;
    using System.Collections.Generic;

    public class SpaceIfcExecuter
    {
        /// <summary>
        /// This class never clears the list; importIfc receives it directly.
        /// </summary>
        private List<CRevSpaceRoomInformation> spaces;

        public SpaceIfcExecuter()
        {
            spaces = new List<CRevSpaceRoomInformation>();
        }
        public List<CRevSpaceRoomInformation> Spaces
        {
            get { return spaces; }
        }
        /// <summary>
        /// Returns UserCanceled when the dialog is dismissed, ImportFailed when importIfc returns
        /// false, and Ok otherwise.
        /// </summary>
        public ImportResult ImportSpaces()
        {
            string filename;
            if (GetFilename(out filename) == false)
            {
                return ImportResult.UserCanceled;
            }
            CRevIfcImporter importer = new CRevIfcImporter(filename);
            if (!importer.importIfc(spaces))
            {
                return ImportResult.ImportFailed;
            }
            return ImportResult.Ok;
        }
        private bool GetFilename(out string filename)
        {
            filename = string.Empty;
            OpenFileDialog dlg = new OpenFileDialog()
            {
                Title = "Select IDA-ICE .ifc file",
                Filter = "ifc files (*.ifc)|*.ifc",
                CheckFileExists = true
            };
            // ShowDialog returns a nullable bool, so only an explicit true counts as a choice;
            // CheckFileExists limits the choice to existing files.
            if (dlg.ShowDialog() == true)
            {
                filename = dlg.FileName;
                return true;
            }
            return false;
        }
    }
}
