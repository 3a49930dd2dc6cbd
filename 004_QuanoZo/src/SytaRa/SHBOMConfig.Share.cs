using System.Collections.Generic;
using System.IO;

namespace SytaRa
{
    public partial class SHBOMConfig
    {
        /// <summary>
        /// The document's shared parameters (by the host, grouped by category) offered to the
        /// report templates as "[name]" with their group; the token's parameter GUID is kept for the
        /// report. Tokens already described keep their description.
        /// </summary>
        public static void GetSharePara(Dictionary<string, KeyValuePair<string, string>> shareToDescs)
        {
            var groups = new Dictionary<string, Dictionary<string, string>>();
            var host = AlveVia.SHInteractionManager.GetInstance().SHInteraction;
            if (host == null || !host.GetMechEquitParameters(ref groups) || groups == null)
                return;
            if (m_sharePara == null)
                m_sharePara = new Dictionary<string, string>();
            foreach (var group in groups)
                foreach (var param in group.Value)
                {
                    string token = "[" + param.Value + "]";
                    m_sharePara[token] = param.Key;
                    if (!shareToDescs.ContainsKey(token))
                        shareToDescs.Add(token, new KeyValuePair<string, string>(param.Value, group.Key));
                }
        }
    }

    public partial class SHGenBOMLogic
    {
        /// <summary>
        /// The manufacturers' BOM files (the zip made of them) written as the .BOM file sent with
        /// the product data. The product database's own container and its encryption can't be had:
        /// the .BOM holds the zip as it is.
        /// </summary>
        public static bool writeEncryptedBOMToQPD(string zipFile, string bomFile)
        {
            if (!File.Exists(zipFile))
                return false;
            File.Copy(zipFile, bomFile, true);
            return true;
        }
    }
}
