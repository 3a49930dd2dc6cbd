using System.Collections.Generic;
using System.IO;
using System.Windows.Forms;
using Autodesk.Revit.UI;

namespace Welvidor.BelviLix.ClashDetection
{
    public partial class ClearanceInterface
    {
        /// <summary>
        /// Asks where the clearance report goes (a text file named after the model) and opens it for
        /// writing; null when the user cancels.
        /// </summary>
        private static FileStream CreateOutputFile(UIDocument _uidoc)
        {
            using (SaveFileDialog dialog = new SaveFileDialog())
            {
                dialog.Filter = "Text (*.txt)|*.txt";
                dialog.FileName = Path.GetFileNameWithoutExtension(_uidoc.Document.Title) + "_Clearance.txt";
                if (dialog.ShowDialog() != DialogResult.OK)
                {
                    return null;
                }
                return new FileStream(dialog.FileName, FileMode.Create, FileAccess.Write);
            }
        }
    }

    /// <summary>
    /// Orders the report's element entries by their clearance height, lowest first.
    /// </summary>
    internal class ElementInfoPairComparer : IComparer<KeyValuePair<double, List<string>>>
    {
        public int Compare(KeyValuePair<double, List<string>> x, KeyValuePair<double, List<string>> y)
        {
            return x.Key.CompareTo(y.Key);
        }
    }
}
