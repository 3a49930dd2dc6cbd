/*
 * Walks the supports keyed by string id and, in TestSH, calls SHEditLogic.resetSH on each and,
 * when asked, SHEditLogic.updateSHFamilySymbol. The returned values go into a report CSV, and each
 * root's base point goes into an install CSV. CreateSampleFiles writes a one-line-per-support
 * listing named after the current document's title.
 */
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using BrabeRex;
using ZalveZo;
using AlveVia;

namespace AldaZa
{
    /// <summary>
    /// The developer's automatic test of a sample project: each support laid again on its
    /// services (and, when asked, switched to the type its parameters call for), the outcome of
    /// each in the report file and the supports' installation points in the install file (CSV).
    /// </summary>
    public class SHAutoTestLogic
    {
        /// <summary>
        /// The keys are shared with m_eleIds and are passed as they stand to resetSH.
        /// </summary>
        private readonly Dictionary<string, SHInstance> m_shs;
        private readonly Dictionary<string, long> m_eleIds;
        private readonly string m_reportPath;
        private readonly string m_installPath;

        public SHAutoTestLogic(Dictionary<string, SHInstance> shs, Dictionary<string, long> eleIds, string reportPath, string installPath)
        {
            // Null dictionaries become empty ones, so TestSH still writes both files with only
            // their header rows.
            m_shs = shs ?? new Dictionary<string, SHInstance>();
            m_eleIds = eleIds ?? new Dictionary<string, long>();
            m_reportPath = reportPath;
            m_installPath = installPath;
        }

        /// <summary>
        /// An id with no element-id entry is written as -1 in the ElementId column.
        /// </summary>
        private long EleId(string id)
        {
            long eleId;
            return m_eleIds.TryGetValue(id, out eleId) ? eleId : -1;
        }

        public void TestSH(bool switchSpec)
        {
            var report = new StringBuilder("ElementId,Family,Type,Reset,TypeSwitched\n");
            var install = new StringBuilder("ElementId,Root,X,Y,Z\n");
            foreach (var pair in m_shs.Where(p => p.Value != null))
            {
                SHInstance sh = pair.Value;
                bool reset = SHEditLogic.resetSH(pair.Key);
                // When switchSpec is false, the TypeSwitched column is left empty rather than
                // omitted, so every row keeps five columns.
                string switched = switchSpec ? SHEditLogic.updateSHFamilySymbol(sh).ToString() : "";
                report.AppendLine(string.Join(",", EleId(pair.Key), sh.GetFamilyName(), sh.GetFamilySymbolName(), reset, switched));
                // A null root list is skipped. Coordinates use one decimal with the invariant
                // culture, so 1234.56 becomes "1234.6" with a point that can't be mistaken for the
                // CSV comma.
                foreach (ShRootInstallInfo root in sh.ShRootInstallInfoList ?? new List<ShRootInstallInfo>())
                    install.AppendLine(string.Join(",", EleId(pair.Key), root.RootCode,
                        root.Basepoint.X.ToString("F1", CultureInfo.InvariantCulture), root.Basepoint.Y.ToString("F1", CultureInfo.InvariantCulture), root.Basepoint.Z.ToString("F1", CultureInfo.InvariantCulture)));
            }
            // Both files are written only after the whole loop and replace any earlier content, so
            // an exception mid-loop leaves them untouched.
            File.WriteAllText(m_reportPath, report.ToString());
            File.WriteAllText(m_installPath, install.ToString());
        }

        /// <summary>The sample list of a project's supports (element id, unique id, family, type) in the sample folder.</summary>
        public static void CreateSampleFiles(Dictionary<string, SHInstance> shs, Dictionary<string, long> eleIds, string sampleFilesPath)
        {
            Directory.CreateDirectory(sampleFilesPath);
            var lines = new StringBuilder("ElementId,UniqueId,Family,Type\n");
            foreach (var pair in (shs ?? new Dictionary<string, SHInstance>()).Where(p => p.Value != null))
            {
                long eleId;
                lines.AppendLine(string.Join(",", eleIds != null && eleIds.TryGetValue(pair.Key, out eleId) ? eleId : -1, pair.Key, pair.Value.GetFamilyName(), pair.Value.GetFamilySymbolName()));
            }
            string title = SHInteractionManager.GetInstance().SHInteraction.GetCurDocumentTitle();
            // An empty or null document title falls back to "samples.csv".
            File.WriteAllText(Path.Combine(sampleFilesPath, (string.IsNullOrEmpty(title) ? "samples" : title) + ".csv"), lines.ToString());
        }
    }
}
